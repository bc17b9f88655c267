using UnityEngine;

/// <summary>
/// Explodes after its fuse or, as a rocket, when it hits something, damaging every enemy within its
/// radius.
/// </summary>
public class Grenade : MonoBehaviour
{
    public bool Rocket;
    [SerializeField]
    private float fuse;
    [SerializeField]
    private float radius;
    [SerializeField]
    private float damage;
    private bool exploded;

    private void Update()
    {
        fuse -= Time.deltaTime;
        if (!Rocket && fuse <= 0)
        {
            Explode();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (Rocket)
        {
            Explode();
        }
    }

    private void Explode()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;
        foreach (Collider other in Physics.OverlapSphere(transform.position, radius))
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.SetDamage(damage, Rocket ? GameController.WeaponType.RocketLauncer : GameController.WeaponType.Grenade);
            }
        }
        Destroy(gameObject);
    }
}
