/*
 * Runs the first-person player: health and armor with their HUD, weapon choice and firing input,
 * item and gift pickups, damage and the per-wave achievement checks. Awake builds the weapon list
 * and resets the static per-run state. Start either restores a story save from PlayerPrefs or
 * starts fresh, then initializes the weapons and subscribes SetDamage to onSetDamage and
 * CheckAchievment to GeneratorEnemy.onEndWave. Update reads input only while the Game panel is
 * current. OnDestroy writes the story save unless the player died or RestartGame is set, then
 * removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using System.Linq;

public class Player : MonoBehaviour
{
    public delegate void SetDamageEventHandle(float dam, string nameDamage);

    public const float MAX_HEALTH = 100f;
    private const float MAX_ARMOR = 100;
    /// <summary>
    /// True while health is under 25 percent of full. While it is true, Update blinks
    /// healthAlphaGroup's alpha.
    /// </summary>
    private bool healthAlph;
    /// <summary>
    /// Full-health width of the health bar, read in Awake before anything sets Health. The bar
    /// width is scaled from it.
    /// </summary>
    private float widthHealth;
    private float health;
    private float armor;

    /// <summary>
    /// Set by the pause panel's restart and by a won story so that OnDestroy does not save the run;
    /// Awake resets it to false on every load.
    /// </summary>
    public static bool RestartGame;
    /// <summary>
    /// Static; Awake resets it to 0 on every load, as it does RestartGame.
    /// </summary>
    public static int deliverGift;
    /// <summary>
    /// Raised with true when a gift is picked up and false when it is delivered, when something is
    /// subscribed.
    /// </summary>
    public static event Action<bool> UseGift;

    public Weapon Grenade;
    /// <summary>
    /// Rounds added to the matching weapon when its ammo box is picked up.
    /// </summary>
    [SerializeField]
    private int addShotgunAmmo;
    [SerializeField]
    private int addGrenadeAmmo;
    [SerializeField]
    private int addMachineGunAmmo;
    [SerializeField]
    private int addRocketAmmo;

    [SerializeField]
    private FirstPersonController moveController;

    [SerializeField]
    private Slider armorSlider;

    /// <summary>
    /// Null until the first SwitchWeapon call in Start.
    /// </summary>
    private Weapon currentWeapon;
    private PlayerData playerData;
    /// <summary>
    /// Index into allWeapons of the active weapon. In story mode it is also copied into the save
    /// data.
    /// </summary>
    private int idWeapon;
    [SerializeField]
    private GameObject grenadePrefab;
    [SerializeField]
    private Vector3 grenadeAddForce;
    /// <summary>
    /// Order matters. Keys 1 to 4 pick indices 0 to 3, ammo pickups address indices 1, 2 and 3, and
    /// the save stores the weapon data in this order.
    /// </summary>
    public List<Weapon> allWeapons = new List<Weapon>();
    [SerializeField]
    private float time;

    /// <summary>
    /// A single static raycast result, overwritten by both GetEnemyTarget and GetShotPosition.
    /// </summary>
    private static RaycastHit hit;
    public static GameObject rootCam = null;

    public static GameObject PlayerCam
    {
        get
        {
            // rootCam is static, so the cached camera outlives the scene. A destroyed camera
            // compares equal to null under Unity's equality, so it is fetched again from
            // Camera.main.
            if (rootCam == null)
            {
                rootCam = Camera.main.gameObject;
            }
            return rootCam;
        }
    }

    public static SetDamageEventHandle onSetDamage;

    /// <summary>
    /// Setting health caps the value at 100, resizes the bar, ends the game at zero or below and
    /// toggles the low-health blink.
    /// </summary>
    public float Health
    {
        get { return health; }
        set
        {
            health = value;

            if (health > MAX_HEALTH)
            {
                health = MAX_HEALTH;
            }

            // Example: with a 200-pixel bar and health 40, the ratio is 0.4 and the bar becomes 80
            // pixels wide; the height is kept.
            float sizeDelta = health / Player.MAX_HEALTH;
            this.healthImg.rectTransform.sizeDelta = new Vector2(this.widthHealth * sizeDelta, this.healthImg.rectTransform.sizeDelta.y);

            // Any value at or below zero marks a loss and opens the EndGame panel.
            if (health <= 0)
            {
                GameController.IsWin = false;
                UIController.SetCurPanelState(UIController.TypePanels.EndGame);
            }

            // Below 25 percent of full health.
            if ((health / MAX_HEALTH) * 100f < 25)
            {
                if (!this.healthAlph)
                {
                    this.healthAlph = true;
                }
            }
            else
            {
                if (this.healthAlph == true)
                {
                    this.healthAlph = false;
                    // Leaving the blink restores full alpha so that the bar is not left
                    // half-faded.
                    this.healthAlphaGroup.alpha = 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// Capped at 100 and mirrored on armorSlider. No lower bound is applied here; for non-negative
    /// damage, SetDamage never drives it below zero.
    /// </summary>
    public float Armor
    {
        get { return armor; }
        set
        {
            armor = value;

            if (armor > MAX_ARMOR)
            {
                armor = MAX_ARMOR;
            }

            armorSlider.value = armor;
        }
    }

    /// <summary>
    /// A random clip plays for each hit the player survives. lastDamage plays when health ends at
    /// zero or below.
    /// </summary>
    public AudioClip[] damageClip;
    public AudioClip lastDamage;

    public AudioSource damageSource;
    public AudioSource addItemSource;
    public AudioClip addArmorClip;
    public AudioClip addHealthClip;
    public AudioClip addBulletClip;

    [SerializeField]
    private AudioSource giftAudioSource;
    [SerializeField]
    private AudioClip setGiftGO;
    [SerializeField]
    private AudioClip getGiftGO;

    public AudioSource switchWeaponSource;

    public Image healthImg;
    private float healthhWidth;
    /// <summary>
    /// The gift currently carried, or null when none is carried. While carried, the gift is hidden
    /// rather than destroyed, and only one can be carried at a time.
    /// </summary>
    private GameObject giftEquip;
    [SerializeField]
    private CanvasGroup healthAlphaGroup;

    /// <summary>
    /// allWeapons plus Grenade, built in Awake. CheckAchievment scans it for weapons used during
    /// the wave.
    /// </summary>
    List<Weapon> weapons = new List<Weapon>();

    private void Awake()
    {
        for (int i = 0; i < allWeapons.Count; i++)
        {
            weapons.Add(allWeapons[i]);
        }
        weapons.Add(Grenade);

        // Both values are static and survive scene loads, so each load clears them here.
        RestartGame = false;
        deliverGift = 0;
        this.widthHealth = this.healthImg.rectTransform.sizeDelta.x;

        #region GiftMode
        // Gift objects are active only in gift delivery mode.
        if (GameController.currentGameMode == GameController.GameModes.Gift_Delivery)
        {
            for (int i = 0; i < GiftGO.Length; i++)
            {
                GiftGO[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < GiftGO.Length; i++)
            {
                GiftGO[i].SetActive(false);
            }
        }
        #endregion
    }
    // Use this for initialization
    void Start()
    {
        this.healthhWidth = this.healthImg.rectTransform.sizeDelta.x;

        // Removed again in OnDestroy, so a reloaded scene does not leave a handler on the
        // destroyed player.
        GeneratorEnemy.onEndWave += CheckAchievment;

        GameController.TakingDamage = false;
        if (GameController.currentGameMode == GameController.GameModes.History)
        {
            // A saved story run restores position, rotation, weapon, grenades, health, armor,
            // score and the data of each weapon. AllWeaponData holds allWeapons in order, with the
            // grenade's data last at index allWeapons.Count.
            if (PlayerPrefsHelper.HasKey(GameController.SAVE_HISTORY))
            {
                this.playerData = JsonUtility.FromJson<PlayerData>(PlayerPrefsHelper.GetString(GameController.SAVE_HISTORY, string.Empty));

                this.transform.position = playerData.GetPosition();
                this.transform.eulerAngles = playerData.GetEulerRotation();
                this.idWeapon = playerData.IdWeapon;
                this.Grenade.CurrWeaponData.BulletCount = playerData.GrenadeCount;
                this.Health = playerData.Health;
                this.Armor = playerData.Armor;
                GameController.ScorePlayer = playerData.ScorePlayer;

                for (int i = 0; i < allWeapons.Count; i++)
                {
                    allWeapons[i].CurrWeaponData = playerData.AllWeaponData[i];
                }

                Grenade.CurrWeaponData = playerData.AllWeaponData[allWeapons.Count];
            }
            else
            {
                // A new story run starts at full values and is saved at once, so the SAVE_HISTORY
                // key is written on its first Start.
                this.playerData = new PlayerData();
                GameController.ScorePlayer = 0;
                this.idWeapon = 0;
                this.Armor = MAX_ARMOR;
                this.Health = MAX_HEALTH;
                this.Grenade.CurrWeaponData.BulletCount = 0;
                this.SavePlayerData();
            }
        }
        else
        {
            GameController.ScorePlayer = 0;
            this.idWeapon = 0;
            this.Armor = MAX_ARMOR;
            this.Health = MAX_HEALTH;
            this.Grenade.CurrWeaponData.BulletCount = 0;
        }

        // Init refreshes each weapon's ammo text with the count that was just loaded or reset.
        for (int i = 0; i < this.allWeapons.Count; i++)
        {
            this.allWeapons[i].Init();
        }
        Grenade.Init();
        // idWeapon already holds the target, so the Deactivate inside SwitchWeapon hits the same
        // weapon that is then activated. Because currentWeapon is still null, the switch runs.
        SwitchWeapon(this.idWeapon, false);
        // The Armor setter may have written the value while the slider had its earlier range, so
        // the value is written again once the maximum is 100.
        this.armorSlider.maxValue = MAX_ARMOR;
        this.armorSlider.value = this.Armor;
        // Lets other code damage the player through the static delegate without a reference;
        // removed in OnDestroy.
        onSetDamage += SetDamage;

    }

    // Update is called once per frame
    void Update()
    {
        // All input is ignored unless the Game panel is current, so the pause and end screens do
        // not fire or switch weapons.
        if (UIController.GetCurrentState() == UIController.TypePanels.Game)
        {
            if (this.healthAlph == true)
            {
                // PingPong sweeps alpha from 0 to 1 and back, one second each way.
                this.healthAlphaGroup.alpha = Mathf.PingPong(Time.time, 1.0f);
            }


            // Keys 1 to 4 select allWeapons indices 0 to 3, with the switch sound.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                SwitchWeapon(0, true);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                SwitchWeapon(1, true);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                SwitchWeapon(2, true);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                SwitchWeapon(3, true);
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                UseGrenade();
            }

            // Scrolling up moves to the next weapon and wraps from the last to 0; scrolling down
            // moves back and wraps from 0 to the last. Example with four weapons at index 3:
            // scrolling up gives 0. The grenade is not in allWeapons, so scrolling never selects
            // it.
            if (time <= 0)
            {
                if (Input.GetAxis("Mouse ScrollWheel") > 0f)
                {
                    int newIdWeapon = this.idWeapon;

                    newIdWeapon++;

                    if (newIdWeapon >= allWeapons.Count)
                    {
                        newIdWeapon = 0;
                    }
                    time = 0.5f;
                    this.SwitchWeapon(newIdWeapon, true);
                }
                else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
                {
                    int newIdWeapon = this.idWeapon;

                    newIdWeapon--;

                    if (newIdWeapon < 0)
                    {
                        newIdWeapon = allWeapons.Count - 1;
                    }
                    time = 0.5f;
                    this.SwitchWeapon(newIdWeapon, true);
                }
            }
            else
            {
                time -= Time.deltaTime;
            }



            if (Input.GetMouseButtonDown(0))
            {
                // A click attacks only when no attack is running. Weapon.Attack then checks ammo
                // and the game state again.
                if (currentWeapon != null && !this.currentWeapon.attack)
                {
                    this.currentWeapon.Attack();
                }
            }

            if (currentWeapon != null)
            {
                // Feeds the horizontal move speed to the weapon animator every frame.
                currentWeapon.SetSpeed(GetSpeed());
            }
        }
    }

    /// <summary>
    /// Does nothing if the chosen weapon is already current. Otherwise it deactivates the old
    /// weapon, records the index (also in the story save data) and keeps the weapon that Activate
    /// returns.
    /// </summary>
    private void SwitchWeapon(int newWeapon, bool sound)
    {
        if (allWeapons[newWeapon] != currentWeapon)
        {
            if (sound)
                switchWeaponSource.Play();

            allWeapons[idWeapon].Deactivate();
            idWeapon = newWeapon;
            if (GameController.currentGameMode == GameController.GameModes.History)
            {
                playerData.IdWeapon = idWeapon;
            }
            currentWeapon = allWeapons[idWeapon].Activate();
        }
    }

    /// <summary>
    /// With at least one grenade, spawns the prefab 2 units above the player and throws it along
    /// the camera at force 500 plus grenadeAddForce. It then spends one grenade and refreshes the
    /// count text.
    /// </summary>
    private void UseGrenade()
    {
        if (Grenade.CurrWeaponData.BulletCount > 0)
        {
            GameObject grenade = Instantiate(grenadePrefab, new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), Quaternion.identity);
            grenade.GetComponent<Rigidbody>().AddForce(PlayerCam.transform.forward * 500 + grenadeAddForce);
            this.Grenade.CurrWeaponData.BulletCount--;
            this.Grenade.UpdateTextInfo();
        }
    }

    /// <summary>
    /// Copies the live state into playerData and writes it as JSON under SAVE_HISTORY. The weapon
    /// list is rebuilt on each call, allWeapons in order and then the grenade, which is the layout
    /// Start reads back.
    /// </summary>
    private void SavePlayerData()
    {
        this.playerData.IdWeapon = idWeapon;
        this.playerData.GrenadeCount = this.Grenade.CurrWeaponData.BulletCount;
        this.playerData.SaveTransform(this.transform);
        this.playerData.Armor = Armor;
        this.playerData.Health = this.Health;
        this.playerData.ScorePlayer = GameController.ScorePlayer;

        this.playerData.AllWeaponData.Clear();
        for (int i = 0; i < allWeapons.Count; i++)
        {
            playerData.AddWeapon(allWeapons[i].CurrWeaponData);
        }

        this.playerData.AddWeapon(this.Grenade.CurrWeaponData);

        PlayerPrefsHelper.SetString(GameController.SAVE_HISTORY, JsonUtility.ToJson(this.playerData));


    }

    private void OnTriggerEnter(Collider other)
    {
        // Routes pickups by the collider's tag. Health and armor boxes refill to the maximum
        // instead of adding. Each consumed item is passed to GenerateOtherItem.Instance.DesroyItem
        // before it is destroyed.
        switch (other.tag)
        {
            case GameController.HEALTH_BOX:
                addItemSource.clip = addHealthClip;
                addItemSource.Play();
                Health = MAX_HEALTH;
                GenerateOtherItem.Instance.DesroyItem(other.gameObject);
                Destroy(other.gameObject);
                break;

            case GameController.ARMOR_BOX:
                Armor = MAX_ARMOR;
                addItemSource.clip = addArmorClip;
                addItemSource.Play();
                GenerateOtherItem.Instance.DesroyItem(other.gameObject);
                Destroy(other.gameObject);
                break;

            case GameController.GRENADE_AMMO:
                Grenade.CurrWeaponData.BulletCount += addGrenadeAmmo;
                Grenade.UpdateTextInfo();
                this.AddBullet();
                GenerateOtherItem.Instance.DesroyItem(other.gameObject);
                Destroy(other.gameObject);
                break;

            case GameController.SHOTGUN_AMMO:
                allWeapons[1].CurrWeaponData.BulletCount += addShotgunAmmo;
                allWeapons[1].UpdateTextInfo();
                this.AddBullet();
                GenerateOtherItem.Instance.DesroyItem(other.gameObject);
                Destroy(other.gameObject);
                break;

            case GameController.MACHINE_GUN_AMMO:
                allWeapons[2].CurrWeaponData.BulletCount += addMachineGunAmmo;
                allWeapons[2].UpdateTextInfo();
                this.AddBullet();
                GenerateOtherItem.Instance.DesroyItem(other.gameObject);
                Destroy(other.gameObject);
                break;

            case GameController.RPG_AMMO:
                allWeapons[3].CurrWeaponData.BulletCount += addRocketAmmo;
                allWeapons[3].UpdateTextInfo();
                this.AddBullet();
                GenerateOtherItem.Instance.DesroyItem(other.gameObject);
                Destroy(other.gameObject);
                break;

            // Snow bullets touching the player are ignored here.
            case GameController.SNOW_BULLET:
                break;

            case GameController.GIFT:
                // A gift is taken only when none is carried. Taking it starts the enemy spawn
                // coroutine at the gift's generatePoints and hides the gift.
                if (giftEquip == null)
                {
                    equipGiftImg.sprite = YesGiftEquip;
                    giftEquip = other.gameObject;
                    StartCoroutine(GeneratorEnemy.Instance.CreateEnemy(giftEquip.GetComponent<Gift>().generatePoints));
                    other.gameObject.SetActive(false);
                    giftAudioSource.clip = setGiftGO;
                    giftAudioSource.Play();
                    if (UseGift != null)
                    {
                        UseGift(true);
                    }
                }
                break;
            case GameController.FIR_TREE:
                // A fir tree delivers a carried gift. It adds 50 to the score, destroys the gift,
                // raises UseGift(false) and shows the new delivered count.
                if (giftEquip != null)
                {
                    equipGiftImg.sprite = NoGiftEquip;
                    GenerateOtherItem.Instance.DesroyItem(giftEquip);
                    giftAudioSource.clip = getGiftGO;
                    giftAudioSource.Play();
                    GameController.ScorePlayer += GameController.GIFT_SCORE;
                    Debug.LogError(GameController.ScorePlayer);
                    Destroy(giftEquip);
                    giftEquip = null;
                    if (UseGift != null)
                    {
                        UseGift(false);
                    }
                    deliverGift++;
                    giftCountText.text = deliverGift.ToString();
                }
                break;

            default:
                Debug.Log("Неизвестный предмет");
                break;
        }
    }

    private void AddBullet()
    {
        addItemSource.clip = addBulletClip;
        addItemSource.Play();
    }

    /// <summary>
    /// Armor absorbs damage first and only the excess reaches health. Example: with armor 30 and
    /// damage 50, armor becomes 0 and health loses 20. A hurt clip starts only if none is playing,
    /// while the lethal clip always replaces the current one.
    /// </summary>
    public void SetDamage(float damage, string nameEnemy)
    {
        GameController.TakingDamage = true;


        if (damage <= Armor)
        {
            Armor -= damage;
        }
        else
        {
            damage -= Armor;
            Armor = 0;
            Health -= damage;
        }

        if (Health > 0)
        {
            if (!damageSource.isPlaying)
            {
                damageSource.clip = damageClip[UnityEngine.Random.Range(0, damageClip.Length)];
                damageSource.Play();
            }
        }
        else
        {
            damageSource.clip = lastDamage;
            damageSource.Play();
        }
    }

    private float GetSpeed()
    {
        // Horizontal speed from the controller's move direction; the vertical part is left out.
        return new Vector2(moveController.m_MoveDir.x, moveController.m_MoveDir.z).magnitude;
    }

    /// <summary>
    /// Casts a ray from the screen centre up to distance. It returns the hit object only when that
    /// object is tagged Enemy, and null otherwise.
    /// </summary>
    public static GameObject GetEnemyTarget(float distance)
    {
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        if (Physics.Raycast(ray, out hit, distance))
        {
            if (hit.collider.gameObject != null && hit.collider.gameObject.tag == "Enemy")
            {
                return hit.collider.gameObject;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the hit point of a ray from the screen centre, or Vector3.zero when nothing is hit
    /// within distance.
    /// </summary>
    public static Vector3 GetShotPosition(float distance)
    {
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        if (Physics.Raycast(ray, out hit, distance))
        {
            return hit.point;
        }

        return Vector3.zero;
    }

    void OnDestroy()
    {
        // A death is never saved, so the save keeps whatever was last written before it.
        if (GameController.currentGameMode == GameController.GameModes.History && Health > 0 && Player.RestartGame == false)
        {
            this.SavePlayerData();
        }
        onSetDamage -= SetDamage;
        GeneratorEnemy.onEndWave -= CheckAchievment;
    }

    /// <summary>
    /// Called at the end of each wave. It grants achievements for ending with 10 or less health,
    /// for taking no damage, and for using exactly one weapon, then clears the usage and damage flags
    /// for the next wave.
    /// </summary>
    void CheckAchievment()
    {
        // Each grant is skipped while AchievmentController.Instanse is null.
        if ((Health / MAX_HEALTH) * 100 <= 10 && AchievmentController.Instanse != null)
        {
            AchievmentController.Instanse["SlipperyGuy"].SetValue(1);
        }

        if (GameController.TakingDamage == false && AchievmentController.Instanse != null)
        {
            AchievmentController.Instanse["Untouchable"].SetValue(1);
        }

        // The achievement granted is the one named by the single weapon's own KeyAchievment. A
        // weapon with an empty key grants nothing.
        var waepons = weapons.Where(weap => weap.isUseCurrentWave == true);
        if ((waepons.Count() == 1) && (waepons.First().KeyAchievment != string.Empty) && AchievmentController.Instanse != null)
        {
            AchievmentController.Instanse[waepons.First().KeyAchievment].SetValue(1);
        }

        for (int i = 0; i < weapons.Count; i++)
        {
            weapons[i].isUseCurrentWave = false;
        }
        GameController.TakingDamage = false;
    }

    #region giftMode
    /// <summary>
    /// Awake shows these in gift delivery mode and hides them in the other modes.
    /// </summary>
    public GameObject[] GiftGO;
    public Text giftCountText;
    public Image equipGiftImg;
    public Sprite NoGiftEquip;
    public Sprite YesGiftEquip;
    #endregion
}
