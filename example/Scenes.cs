using System.Collections.Generic;
using Cinemachine;
using DamageNumbersPro;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game, tutorial and results scenes in code, as Unity would load them: only the objects,
/// names, tags and field values that the scripts read, with blank art and named clips.
/// </summary>
public class Scenes
{
    public GameObject player;
    public Tower tower;
    public WaveSystem waveSystem;
    public DecoMachines decoMachine;
    public TutorialManager tutorialManager;
    /// <summary>The ticket count in the game, the waves beaten in the results.</summary>
    public TMP_Text text;
    public GameObject thiefEnemy, burstEnemy, rangedEnemy, mageEnemy, homingBullet, enemyBullet;
    public GameObject dummyThief;
    /// <summary>The transitions whose opening ends a play, each with what it means.</summary>
    public readonly List<(string name, GameObject transition)> transitions = new List<(string, GameObject)>();
    /// <summary>The texts the tutorial types its lines into.</summary>
    public readonly List<(string name, TMP_Text text)> voices = new List<(string, TMP_Text)>();

    private GameObject popup, effect, deathSound;

    public static Scenes Game()
    {
        Scenes s = Common();

        GameObject canvas = Obj("Canvas");
        Add<Canvas>(canvas);
        s.tower = s.Machine(false);
        s.tower.moneyBarFill = Add<Image>(Obj("MoneyBar", 0f, 0f, canvas.transform));
        s.text = Add<TextMeshProUGUI>(Obj("Tickets", 0f, 0f, canvas.transform));
        Engine.Set(s.tower, "ticketText", s.text);

        s.enemyBullet = Engine.Prefab(s.BulletPrefab<Bullet>("EnemyBullet"));
        s.thiefEnemy = Engine.Prefab(s.Enemy<ThiefEnemy>("ThiefEnemy", 0f, 0f, false));
        s.burstEnemy = Engine.Prefab(s.Enemy<BurstEnemy>("BurstEnemy", 0f, 0f, true));
        s.rangedEnemy = Engine.Prefab(s.Enemy<RangedEnemy>("RangedEnemy", 0f, 0f, true));
        s.mageEnemy = Engine.Prefab(s.Enemy<MageEnemy>("MageEnemy", 0f, 0f, true));
        GameObject waveAnnounce = Engine.Prefab(Obj("WaveAnnounce"));
        Add<DamageNumber>(waveAnnounce);

        GameObject waves = Obj("WaveSystem");
        Add<AudioSource>(waves);
        List<GameObject> spawns = new List<GameObject> { Obj("EnemySpawn", 14f, 3f), Obj("EnemySpawn", -14f, 3f), Obj("EnemySpawn", 10f, -12f), Obj("EnemySpawn", -10f, -12f) };
        s.waveSystem = Add<WaveSystem>(waves, ("startThiefEnemyCount", 1), ("startOtherEnemyCount", 2), ("enemySpawnSec", 1),
            ("waveAnnounce", waveAnnounce), ("thiefEnemy", s.thiefEnemy), ("burstEnemy", s.burstEnemy), ("rangedEnemy", s.rangedEnemy),
            ("mageEnemy", s.mageEnemy), ("enemySpawns", spawns));

        // On the way from the right spawn point to the machine.
        GameObject deco = Obj("DecoMachine", 7f, 2.5f);
        Add<PolygonCollider2D>(deco, ("radius", 1f));
        Add<AudioSource>(deco);
        s.decoMachine = Add<DecoMachines>(deco, ("cineMachineshake", Object.FindObjectOfType<CineMachineShake>()), ("_hitGroundEffect", s.effect),
            ("_coinEffect", s.effect), ("spawnPointHit", Obj("SpawnPointHit", 0f, -1f, deco.transform)), ("spawnPointCoin", Obj("SpawnPointCoin", 0f, 1f, deco.transform)));
        return s;
    }

    public static Scenes Tutorial()
    {
        Scenes s = Common();
        Add<TutorialPlayer>(s.player);
        s.tower = s.Machine(true);
        s.tower.enabled = false;

        GameObject manager = Obj("TutorialManager");
        TMP_Text voiceText = Add<TMP_Text>(Obj("VoiceText", 0f, -2f));
        TMP_Text gunVoiceText = Add<TMP_Text>(Obj("GunVoiceText", 0f, -4f));
        s.voices.Add(("voice", voiceText));
        s.voices.Add(("gun", gunVoiceText));
        s.dummyThief = s.Enemy<DummyThief>("DummyThief", 4f, 3f, false);
        GameObject dummyThief2 = s.Enemy<DummyThief>("DummyThief", -4f, 3f, false);
        s.dummyThief.SetActive(false);
        dummyThief2.SetActive(false);
        GameObject end = Obj("EndTutorialTransition");
        s.transitions.Add(("the tutorial's end transition", end));
        s.tutorialManager = Add<TutorialManager>(manager, ("voice", Add<AudioSource>(manager)), ("gunVoice", Add<AudioSource>(manager)),
            ("voiceText", voiceText), ("gunVoiceText", gunVoiceText), ("dummyThief", s.dummyThief), ("dummyThief2", dummyThief2),
            ("endTutorialTransition", end));
        return s;
    }

    public static Scenes Results()
    {
        Engine.NewScene();
        Scenes s = new Scenes();
        GameObject results = Obj("Results");
        s.text = Add<TextMeshProUGUI>(results);
        Add<WaveCount>(results);
        return s;
    }

    /// <summary>
    /// What both play scenes hold: camera, audio, the player with both guns, and the prefabs they use.
    /// </summary>
    private static Scenes Common()
    {
        Engine.NewScene();
        Scenes s = new Scenes();

        Camera cam = Add<Camera>(Obj("Main Camera"));
        cam.transform.position = new Vector3(0f, 0f, -10f);
        GameObject vcam = Obj("Virtual Camera");
        Add<CinemachineVirtualCamera>(vcam);
        Add<CinemachineBasicMultiChannelPerlin>(vcam);
        Add<CineMachineShake>(vcam);

        GameObject audio = Obj("Audio");
        AllAudioSources all = Add<AllAudioSources>(audio);
        all.bloodAudioClipsList.AddRange(Clips("Blood1", "Blood2"));
        all.enemyDeathAudioClipsList.AddRange(Clips("EnemyDeath1", "EnemyDeath2"));
        all.coinGunAudioClipsList.AddRange(Clips("CoinGun1", "CoinGun2"));
        all.emptyRevolverClipsList.AddRange(Clips("EmptyRevolver1", "EmptyRevolver2"));
        all.enemyGunAudioClipsList.AddRange(Clips("EnemyGun1", "EnemyGun2"));
        foreach (string clip in new[] { "revolverGunAudioClip", "revolverReloadAudioClip", "ejectRevolverAudioClip", "spinRevolverAudioClip",
            "slotMachineAudioClip", "slotArmPullAudioClip", "slotPulledIndicatorAudioClip", "shockwaveAudioClip", "decoSlotMachineGroundSound",
            "decoSlotMachineCoinsSound", "mageShootAudioClip", "dashAudioClip", "clickAudioClip", "waveAnnounceAudioClip", "waveCompleteAudioClip" })
            Engine.Set(all, clip, Clips(clip)[0]);
        Add<AudioSource>(audio);
        Add<AudioTest>(audio, ("_audioSources", all));

        s.popup = Engine.Prefab(Obj("Popup"));
        Add<DamageNumber>(s.popup);
        s.effect = Engine.Prefab(Obj("Effect"));
        s.deathSound = Engine.Prefab(Obj("DeathSound"));
        Add<AudioSource>(s.deathSound);
        GameObject playerBullet = Engine.Prefab(s.BulletPrefab<Bullet>("PlayerBullet"));
        s.homingBullet = Engine.Prefab(s.BulletPrefab<HomingBullet>("HomingBullet"));

        s.player = Obj("Player", 0f, -3f);
        s.player.tag = "Player";
        Add<Rigidbody2D>(s.player);
        Add<Collider2D>(s.player);
        Add<AudioSource>(s.player);
        GameObject playerDeath = Obj("PlayerDeathTransition");
        s.transitions.Add(("the player's death transition", playerDeath));
        Transform muzzle = Obj("BulletSpawnPoint", 0.5f, 0f, s.player.transform).transform;
        GameObject revolver = Obj("Revolver", 0f, 0.5f, s.player.transform);
        Animator revolverAnimator = Add<Animator>(revolver);
        revolverAnimator.AddEvent("Headshot", 0.5f, "RunHeadshot");
        Add<PlayerHealth>(s.player, ("maxHealth", 20), ("deathTransition", playerDeath));
        Add<PlayerMovement>(s.player);
        Add<PlayerShoot>(s.player, ("bulletPrefab", playerBullet), ("bulletSpawnPoint", muzzle), ("cam", cam));
        PlayerHeadshotGun gun = Add<PlayerHeadshotGun>(s.player, ("revolverAnimator", revolverAnimator), ("homingBulletPrefab", s.homingBullet),
            ("bulletSpawnPoint", muzzle), ("textPrefab", s.popup));
        Add<CallHeadshot>(revolver, ("playerHeadshotGun", gun));

        Add<CameraTarget>(Obj("CameraTarget"), ("cam", cam), ("player", s.player.transform), ("threshhold", 3f));
        return s;
    }

    private Tower Machine(bool tutorial)
    {
        GameObject machine = Obj("SlotMachine", 0f, 3f);
        machine.tag = "Tower";
        Add<Animator>(machine);
        Add<Collider2D>(machine, ("radius", 1f));
        Obj("MiddlePoint", 0f, -1f, machine.transform);
        GameObject death = Obj("DeathTransition");
        transitions.Add(("the slot machine's death transition", death));
        return Add<Tower>(machine, ("textSpawnPos", Obj("TextSpawnPos", 0f, 2f, machine.transform)), ("textPrefab", popup), ("tutorial", tutorial),
            ("damageFeedback", Add<MMFeedbacks>(machine)), ("_audioSource", Add<AudioSource>(machine)), ("deathTransition", death));
    }

    private GameObject BulletPrefab<T>(string name) where T : Component, new()
    {
        GameObject bullet = Obj(name);
        Add<Rigidbody2D>(bullet);
        Add<Collider2D>(bullet, ("isTrigger", true), ("radius", 0.2f));
        T script = Add<T>(bullet);
        if (script is Bullet) Engine.Set(script, "destroyBulletPS", effect);
        return bullet;
    }

    /// <summary>An enemy; the shooters aim an "Aim" child that holds their bullet spawn point.</summary>
    private GameObject Enemy<T>(string name, float x, float y, bool aims) where T : Enemy, new()
    {
        GameObject enemy = Obj(name, x, y);
        enemy.tag = "Enemy";
        Add<Rigidbody2D>(enemy);
        Add<Collider2D>(enemy);
        Add<Animator>(enemy);
        Add<SpriteRenderer>(enemy);
        Add<AnimationSwitch>(enemy);
        GameObject spawnPoint = enemy;
        if (aims)
        {
            spawnPoint = Obj("EnemyBulletSpawnPoint", 0.6f, 0f, Obj("Aim", 0f, 0f, enemy.transform).transform);
            Add<EnemyAim>(enemy);
        }
        Add<T>(enemy, ("bulletPrefab", enemyBullet), ("bulletSpawnPoint", spawnPoint), ("deathSound", deathSound), ("deathPS", effect),
            ("bloodExplosionPS", effect), ("shootFeedback", Add<MMFeedbacks>(enemy)), ("damageFeedback", Add<MMFeedbacks>(enemy)),
            ("_audioSource", Add<AudioSource>(enemy)));
        return enemy;
    }

    /// <summary>A new object, placed x, y from its parent.</summary>
    private static GameObject Obj(string name, float x = 0f, float y = 0f, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = (parent == null ? Vector3.zero : parent.position) + new Vector3(x, y, 0f);
        return go;
    }

    private static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        foreach ((string field, object value) in fields) Engine.Set(component, field, value);
        return component;
    }

    private static AudioClip[] Clips(params string[] names) => System.Array.ConvertAll(names, n => new AudioClip { name = n });
}
