/*
 * A MonoBehaviour whose constructor, Start and Update are all empty.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour {
    public WeaponManager() {

    }
    private void Start() {

    }
    private void Update() {
    }

  
}
