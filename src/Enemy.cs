using UnityEngine;

/// <summary>
/// A snowman that walks to the player, hits it when within reach and dies once when its health runs
/// out, scoring its points.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField]
    private float health;
    [SerializeField]
    private int points;
    [SerializeField]
    private float damage;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float reach;
    [SerializeField]
    private float hitCooldown;
    private float nextHitTime;
    private bool dead;

    private void Update()
    {
        Vector3 target = Player.PlayerCam.transform.position;
        target.y = transform.position.y;

        if (Vector3.Distance(transform.position, target) > reach)
        {
            transform.LookAt(target);
            transform.position += transform.forward * speed * Time.deltaTime;
        }
        else if (Time.time >= nextHitTime && Player.onSetDamage != null)
        {
            nextHitTime = Time.time + hitCooldown;
            Player.onSetDamage(damage, gameObject.name);
        }
    }

    public void SetDamage(float damage, GameController.WeaponType weaponType)
    {
        if (dead)
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            dead = true;
            GameController.ScorePlayer += points;
            GeneratorEnemy.Instance.RemoveEnemy(this);
            Destroy(gameObject);
        }
    }
}
