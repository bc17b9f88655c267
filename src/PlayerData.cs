/*
 * Serializable snapshot of a story run, written and read as JSON by Player through JsonUtility.
 * Position and Euler rotation are private serialized fields, set by SaveTransform and read back by
 * the two getters. AllWeaponData is filled in weapon order, with the grenade last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

[System.Serializable]
public class PlayerData {
    public int IdWeapon;
    public int GrenadeCount;
    public int ScorePlayer;
    public float Health;
    public float Armor;

    [SerializeField]
    private Vector3 position;
    [SerializeField]
    private Vector3 rotationEuler;

    public List<WeaponData> AllWeaponData = new List<WeaponData>();

    public PlayerData()
    {
        
    }

    public void SaveTransform(Transform transform)
    {
        this.position = transform.position;
        this.rotationEuler = transform.eulerAngles;
    }

    public void AddWeapon(WeaponData weaponData)
    {
        AllWeaponData.Add(weaponData);
    }

    public Vector3 GetPosition()
    {
        return this.position;
    }

    public Vector3 GetEulerRotation()
    {
        return this.rotationEuler;
    }
}
