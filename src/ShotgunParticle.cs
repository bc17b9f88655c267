/*
 * Applies shotgun pellet damage. A particle collision with an object that has an Enemy component
 * deals damage once for each collision event, with the count capped at the system's max particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShotgunParticle : MonoBehaviour {
    public float damage;
    public ParticleSystem part;
    public List<ParticleCollisionEvent> collisionEvents;

    private void Start() {
        part = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    private void OnParticleCollision(GameObject other) {
        if (other.GetComponent<Enemy>() != null) {

            int numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);

            if (numCollisionEvents > part.main.maxParticles) {
                numCollisionEvents = part.main.maxParticles;
            }

            for (int i = 0; i < numCollisionEvents; i++) {
                other.GetComponent<Enemy>().SetDamage(damage, GameController.WeaponType.Shotugn);
            }
        }

        // Cleared after every callback, including hits on objects that are not enemies.
        collisionEvents.Clear();
    }

}
