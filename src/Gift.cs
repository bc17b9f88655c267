using UnityEngine;

/// <summary>
/// A gift to carry to the fir tree; enemies appear at its points when it is picked up.
/// </summary>
public class Gift : MonoBehaviour
{
    public Transform[] generatePoints;
}
