/*
 * Serializable ammo count for one weapon, stored in the story save JSON.
 */
using UnityEngine;

[System.Serializable]
public class WeaponData  {
    public int BulletCount;
}
