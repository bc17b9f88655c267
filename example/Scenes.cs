using System.Collections.Generic;
using System.Linq;
using CustomPackages.Localizator;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

/// <summary>
/// Builds the scenes "Game" and "Game2" as the editor would: the real components, wired by their
/// fields, with blank placeholders for art and sound. The player stands at the origin looking along
/// +z; enemies come from ahead, pickups lie in a row behind, gifts to the left and the fir tree to
/// the right.
/// </summary>
public static class Scenes
{
    public static Player Player;
    public static Weapon[] Guns;
    public static Image[] Icons;
    public static Text[] Labels;
    public static Image HealthBar;
    public static Slider ArmorSlider;
    public static CanvasGroup HealthBlink;
    public static Text GiftLabel;
    public static Image GiftIcon;
    public static Panel[] Panels;
    public static Text EndText;
    public static Text EndScore;
    public static AudioSource EndSound;
    public static GeneratorEnemy Generator;

    public static void Build(string scene)
    {
        if (scene == "Menu")
        {
            Host.Ended = true;
            return;
        }

        Player = Add<Player>("Player");
        Add<SphereCollider>(Player.gameObject);
        FirstPersonController controller = Add<FirstPersonController>(Player.gameObject);
        Transform camera = Add<Camera>("Camera", Player.transform).transform;

        string[] names = { "Candy", "Shotgun", "MachineGun", "RocketLauncher" };
        string[][] clips =
        {
            new[] { "StartMeleeAttack", "EndMeleeAttack" }, new[] { "RangeShotgunAttack", "EndAttack" },
            new[] { "RangeMachineGaunAttack", "EndAttack" }, new[] { "RocketAttack", "EndAttack" }
        };
        int[] rounds = { 0, 5, 30, 3 };
        Guns = new Weapon[4];
        Icons = new Image[4];
        Labels = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            Weapon gun = Guns[i] = Add<Weapon>(names[i], camera);
            gun.gameObject.SetActive(false);
            Animator animator = Add<Animator>(gun.gameObject);
            animator.events = clips[i];
            Set(Add<WeaponAnimEvent>(gun.gameObject), "rootWeapon", gun);
            Icons[i] = Add<Image>(names[i] + " icon");
            gun.CurrWeaponData = new WeaponData { BulletCount = rounds[i] };
            gun.KeyAchievment = names[i];
            gun.shotAudio = Add<AudioSource>(gun.gameObject);
            gun.shotClip = Clip(names[i] + " shot");
            Set(gun, "weaponGameobject", gun.gameObject, "weaponImage", Icons[i], "weaponOn", Art(names[i] + " on"),
                "weaponOff", Art(names[i] + " off"), "weaponAnim", animator, "isMeleeWeapon", i == 0, "attackDistance", i == 0 ? 2f : 50f);
            if (i > 0)
            {
                Labels[i - 1] = Add<Text>(names[i] + " ammo");
                gun.ammoGO = Labels[i - 1].gameObject;
                gun.ammoGO.SetActive(false);
                Set(gun, "bulletText", Labels[i - 1]);
            }
        }

        ParticleSystem pellets = Prefab<ParticleSystem>("Shotgun pellets");
        pellets.collides = true;
        pellets.main.maxParticles = 10;
        Set(Add<ShotgunParticle>(pellets.gameObject), "damage", 20f);
        Guns[1].shotgunPartCreate = Add<Transform>("Muzzle", Guns[1].transform, new Vector3(0, 0, 0.8f));
        Set(Guns[1], "shotgunPart", pellets.gameObject);

        RocketGrenade rocket = Prefab<RocketGrenade>("Rocket");
        rocket.rigid = Add<Rigidbody>(rocket.gameObject);
        rocket.rigid.useGravity = false;
        rocket.addForce = 1500;
        Set(rocket, "radius", 3f, "damage", 150f);
        Add<SphereCollider>(rocket.gameObject).radius = 0.2f;
        Set(Guns[3], "rocketGo", Add<Transform>("Loaded rocket", Guns[3].transform, new Vector3(0, -0.3f, 1)).gameObject, "rocketPrefab", rocket.gameObject);

        Weapon grenades = Add<Weapon>("Grenades", Player.transform);
        grenades.CurrWeaponData = new WeaponData();
        Labels[3] = Add<Text>("Grenade count");
        Set(grenades, "bulletText", Labels[3]);
        Grenade grenade = Prefab<Grenade>("Grenade");
        Add<Rigidbody>(grenade.gameObject);
        Add<SphereCollider>(grenade.gameObject).radius = 0.2f;
        Set(grenade, "fuse", 0.6f, "radius", 4f, "damage", 100f);

        HealthBar = Add<Image>("Health bar");
        HealthBar.rectTransform.sizeDelta = new Vector2(200, 20);
        HealthBlink = Add<CanvasGroup>(HealthBar.gameObject);
        ArmorSlider = Add<Slider>("Armour");
        GiftLabel = Add<Text>("Delivered gifts");
        GiftLabel.text = "0";
        GiftIcon = Add<Image>("Equipped gift");
        Player.allWeapons = Guns.ToList();
        Player.Grenade = grenades;
        Player.healthImg = HealthBar;
        Player.damageClip = new[] { Clip("hurt 1"), Clip("hurt 2") };
        Player.lastDamage = Clip("last hurt");
        Player.damageSource = Add<AudioSource>(Player.gameObject);
        Player.addItemSource = Add<AudioSource>(Player.gameObject);
        Player.switchWeaponSource = Add<AudioSource>(Player.gameObject);
        Player.switchWeaponSource.clip = Clip("switch");
        Player.addArmorClip = Clip("armour");
        Player.addHealthClip = Clip("health");
        Player.addBulletClip = Clip("ammo");
        Player.GiftGO = new[] { GiftLabel.gameObject, GiftIcon.gameObject };
        Player.giftCountText = GiftLabel;
        Player.equipGiftImg = GiftIcon;
        Player.NoGiftEquip = GiftIcon.sprite = Art("no gift");
        Player.YesGiftEquip = Art("gift");
        Set(Player, "addShotgunAmmo", 5, "addGrenadeAmmo", 2, "addMachineGunAmmo", 30, "addRocketAmmo", 2,
            "moveController", controller, "armorSlider", ArmorSlider, "grenadePrefab", grenade.gameObject,
            "grenadeAddForce", new Vector3(0, 100, 0), "giftAudioSource", Add<AudioSource>(Player.gameObject),
            "setGiftGO", Clip("gift taken"), "getGiftGO", Clip("gift delivered"), "healthAlphaGroup", HealthBlink);

        Panels = new Panel[]
        {
            Add<GamePanel>("Game panel"), Add<PausePanel>("Pause panel"), Add<Panel>("Settings panel"),
            Add<ExitForMenuPanel>("Go to menu panel"), Add<Panel>("Quit panel"), Add<EndGamePanel>("End panel")
        };
        Set(Panels[0], "player", controller);
        EndText = Add<Text>("End text", Panels[5].transform);
        EndScore = Add<Text>("End score", Panels[5].transform);
        EndSound = Add<AudioSource>(Panels[5].gameObject);
        EndGamePanel end = (EndGamePanel)Panels[5];
        end.EndGameSound = EndSound;
        end.WinAudioClip = Clip("win");
        end.LoseAudioClip = Clip("lose");
        Set(end, "endGameIcon", Add<Image>("End icon", end.transform), "winSprite", Art("win"), "loseSprite", Art("lose"),
            "endGameText", Add<LocalizeUIText>(EndText.gameObject), "scoreText", EndScore);
        foreach (Panel panel in Panels)
        {
            panel.gameObject.SetActive(false);
        }
        Set(Add<UIController>("UI"), "panels", Panels);

        Enemy enemy = Prefab<Enemy>("Snowman");
        enemy.gameObject.tag = "Enemy";
        Add<SphereCollider>(enemy.gameObject);
        Set(enemy, "health", 100f, "points", 10, "damage", 20f, "speed", 4f, "reach", 1.5f, "hitCooldown", 1f);
        Generator = Add<GeneratorEnemy>("Enemy generator");
        Set(Generator, "enemyPrefab", enemy.gameObject, "spawnPoints", Points(new Vector3(-3, 0, 12), new Vector3(0, 0, 12), new Vector3(3, 0, 12)),
            "spawnDelay", 0.2f, "historyWaves", 2);

        List<GameObject> items = new List<GameObject>();
        List<Transform> points = new List<Transform>();
        string[] tags = { GameController.GRENADE_AMMO, GameController.HEALTH_BOX, GameController.ARMOR_BOX, GameController.SHOTGUN_AMMO, GameController.MACHINE_GUN_AMMO, GameController.RPG_AMMO };
        for (int i = 0; i < tags.Length; i++)
        {
            items.Add(Pickup(Prefab<SphereCollider>(tags[i]), tags[i]));
            points.AddRange(Points(new Vector3(0, 0, -3 * (i + 1))));
        }
        if (scene == GameController.GIFT_GAME)
        {
            for (int i = 1; i <= 2; i++)
            {
                Gift gift = Prefab<Gift>("Gift " + i);
                gift.generatePoints = Points(new Vector3(-3 * i, 0, 10), new Vector3(-3 * i - 2, 0, 10));
                items.Add(Pickup(Add<SphereCollider>(gift.gameObject), GameController.GIFT));
                points.AddRange(Points(new Vector3(-3 * i, 0, 0)));
            }
            Pickup(Add<SphereCollider>("Fir tree", null, new Vector3(4, 0, 0)), GameController.FIR_TREE);
        }
        Set(Add<GenerateOtherItem>("Item generator"), "items", items.ToArray(), "points", points.ToArray(), "respawnTime", 5f);

        Set(Add<AchievmentController>("Achievements"), "achievments",
            new[] { "SlipperyGuy", "Untouchable" }.Concat(names).Select(key => new Achievment { Key = key }).ToList());
    }

    private static T Add<T>(string name, Transform parent = null, Vector3 at = default) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = at;
        return typeof(T) == typeof(Transform) ? gameObject.GetComponent<T>() : gameObject.AddComponent<T>();
    }

    private static T Add<T>(GameObject gameObject) where T : Component, new()
    {
        return gameObject.AddComponent<T>();
    }

    private static T Prefab<T>(string name) where T : Component, new()
    {
        T component = Add<T>(name);
        Engine.Prefab(component.gameObject);
        return component;
    }

    private static GameObject Pickup(SphereCollider collider, string tag)
    {
        collider.isTrigger = true;
        collider.gameObject.tag = tag;
        return collider.gameObject;
    }

    private static Transform[] Points(params Vector3[] positions)
    {
        return positions.Select(position => Add<Transform>("Point", null, position)).ToArray();
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Sets fields by name, as the editor's inspector would, private serialized ones too.
    /// </summary>
    private static void Set(object target, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            Engine.SerializedFields(target.GetType()).First(field => field.Name == (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
        }
    }
}
