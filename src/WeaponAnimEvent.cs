/*
 * Receives animation events from a weapon's animator and performs that weapon's hit on the right
 * frame. Melee and machine gun damage the enemy under the screen centre, the shotgun spawns a
 * pellet particle, and the rocket launcher spawns a rocket aimed at the centre hit point. The end
 * events clear the attack flag and the Attack bool so the next attack can start.
 */
using UnityEngine;

public class WeaponAnimEvent : MonoBehaviour {
    [SerializeField]
    private Weapon rootWeapon;

    private void StartMeleeAttack() {
        rootWeapon.SoundPlay();
        if (Player.GetEnemyTarget(rootWeapon.attackDistance) != null) {
            Player.GetEnemyTarget(rootWeapon.attackDistance).GetComponent<Enemy>().SetDamage(100, GameController.WeaponType.Candy);
        }
    }

    private void EndMeleeAttack() {
        this.rootWeapon.attack = false;
        rootWeapon.weaponAnim.SetBool(rootWeapon.attackId, false);
        rootWeapon.UpdateTextInfo();
    }

    private void RangeShotgunAttack() {
        rootWeapon.SoundPlay();

        if (rootWeapon.shotgunPart != null) {
            GameObject shotgunPart = GameObject.Instantiate(rootWeapon.shotgunPart, rootWeapon.shotgunPartCreate.position, rootWeapon.shotgunPartCreate.rotation);
            Destroy(shotgunPart, 4f);
        }
    }

    private void RangeMachineGaunAttack() {
        rootWeapon.SoundPlay();

        if (Player.GetEnemyTarget(rootWeapon.attackDistance) != null) {
            Player.GetEnemyTarget(rootWeapon.attackDistance).GetComponent<Enemy>().SetDamage(125, GameController.WeaponType.Machinegun);
        }
        else if (Player.GetShotPosition(rootWeapon.attackDistance) != Vector3.zero) {
        }
        rootWeapon.UpdateTextInfo();
    }

    private void RocketAttack() {
        GameObject rocket = Instantiate(rootWeapon.rocketPrefab, rootWeapon.rocketGo.transform.position, rootWeapon.rocketGo.transform.rotation);
        // If nothing is hit within 1000 units, the target is zero and the rocket keeps the
        // launcher's rotation. It is destroyed after 5 seconds.
        rocket.GetComponent<RocketGrenade>().target = Player.GetShotPosition(1000f);
        rootWeapon.UpdateTextInfo();
        Destroy(rocket, 5f);
    }

    private void EndAttack() {
        this.rootWeapon.attack = false;
        rootWeapon.weaponAnim.SetBool(rootWeapon.attackId, false);
        rootWeapon.UpdateTextInfo();
    }


}
