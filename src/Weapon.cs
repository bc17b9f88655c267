/*
 * Holds one weapon's ammo, HUD icon, text, model and animator, and gates its attacks. Player calls
 * Activate, Deactivate and Attack. Attack sets the animator's Attack bool, and animation events in
 * WeaponAnimEvent carry out the hit, sound and effects, then clear attack so the next click can
 * fire. isUseCurrentWave records use for Player's per-wave achievements.
 */
using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour {
    /// <summary>
    /// Its BulletCount is the ammo that is shown and spent; Player saves and restores it.
    /// </summary>
    public WeaponData CurrWeaponData;
    public string KeyAchievment;
    [SerializeField]
    internal GameObject rocketGo;
    [SerializeField]
    internal GameObject rocketPrefab;

    [SerializeField]
    private GameObject ammoInfo;

    [SerializeField]
    private bool isMeleeWeapon;
    internal bool isUseCurrentWave;

    [SerializeField]
    private GameObject weaponGameobject;
    [SerializeField]
    private Image weaponImage;
    [SerializeField]
    private Sprite weaponOn;
    [SerializeField]
    private Sprite weaponOff;
    [SerializeField]
    internal Animator weaponAnim;

    [SerializeField]
    private Text bulletText;

    [SerializeField]
    private ParticleSystem shotEffect;

    [SerializeField]
    internal GameObject shotgunPart;
    public Transform shotgunPartCreate;

    [SerializeField]
    internal float attackDistance;

    public AudioSource shotAudio;
    public AudioClip shotClip;
    public GameObject ammoGO;

    /// <summary>
    /// True from an accepted Attack until an end animation event clears it. Activate and Deactivate
    /// also clear it, so switching weapons during an attack does not leave the weapon locked.
    /// </summary>
    internal bool attack = false;
    /// <summary>
    /// Hashed once so the animator calls avoid string lookups.
    /// </summary>
    internal int attackId = Animator.StringToHash("Attack");
    private int speedId = Animator.StringToHash("Speed");

    /// <summary>
    /// Returns itself so that Player can store the activated weapon in one step.
    /// </summary>
    public Weapon Activate()
    {
        if (ammoGO != null)
        {
            ammoGO.SetActive(true);
        }
        weaponGameobject.SetActive(true);
        weaponImage.sprite = weaponOn;
        UpdateTextInfo();
        attack = false;
        return this;
    }

    public void Init()
    {
        UpdateTextInfo();
    }

    public void Deactivate()
    {
        if (ammoGO != null)
        {
            ammoGO.SetActive(false);
        }
        weaponGameobject.SetActive(false);
        weaponImage.sprite = weaponOff;
        attack = false;
    }

    /// <summary>
    /// Melee weapons ignore ammo; the others spend one round an attack.
    /// </summary>
    public void Attack()
    {
        if (UIController.GetCurrentState() == UIController.TypePanels.Game)
        {
            if ((isMeleeWeapon == false && CurrWeaponData.BulletCount <= 0) || attack)
            {
                return;
            }

            attack = true;
            isUseCurrentWave = true;
            weaponAnim.SetBool(attackId, true);
            if (!isMeleeWeapon)
            {
                // The round is spent at the click, before the animation event fires the shot. The
                // ammo text is refreshed later by those events.
                CurrWeaponData.BulletCount--;
            }
        }
    }

    internal void SoundPlay()
    {
        if (shotAudio != null && shotClip != null)
        {
            shotAudio.clip = shotClip;
            shotAudio.Play();
        }
        if (shotEffect != null)
        {
            shotEffect.Play();
        }
    }

    /// <summary>
    /// rocketGo is shown only while at least one round remains. Example: 0 rounds hides it and 1
    /// round shows it.
    /// </summary>
    internal void UpdateTextInfo()
    {
        if (bulletText != null)
        {
            bulletText.text = CurrWeaponData.BulletCount.ToString();
        }
        if (CurrWeaponData.BulletCount <= 0)
        {
            if (rocketGo != null)
                rocketGo.SetActive(false);
        }
        else
        {
            if (rocketGo != null)
                rocketGo.SetActive(true);
        }
    }

    public void SetSpeed(float speed)
    {
        weaponAnim.SetFloat(speedId, speed);
    }

}
