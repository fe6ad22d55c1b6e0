// The host's Game scene: the world generator with its prefabs (players, drones, platforms), the
// camera, the HUD, the time scale text, the pause menu and the manager, as the scene file gives them.
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Layer numbers that Solid assigns and that Game passes to Physics.IgnoreLayerCollision.
    /// Players and the invincibility shield use PlayerLayer, and player missiles use MissileLayer.
    /// Drone bodies and their cores use EnemyLayer, and enemy missiles use EnemyMissileLayer. Only
    /// the shadow platform uses ShadowLayer.
    /// </summary>
    public const int EnemyLayer = 9, PlayerLayer = 10, MissileLayer = 11, EnemyMissileLayer = 12, ShadowLayer = 13;
    /// <summary>
    /// Sets how many of each drone kind and each platform kind Game builds. With 8, the level loop
    /// makes 8 each of fighters, supports, rambos, bad, neutral and good platforms, with names
    /// ending in 1 to 8.
    /// </summary>
    public const int Levels = 8;

    // A box: its collider is its scale, and a renderer shows it.
    static GameObject Solid(GameObject go, Vector3 scale, string tag, int layer = 0, bool trigger = false)
    {
        // Every object built through Solid gets this tag, layer and scale, plus a BoxCollider and
        // a Renderer. Passing trigger as true makes the collider a trigger, as for the player
        // missile and the shield.
        go.tag = tag;
        go.layer = layer;
        go.transform.localScale = scale;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        go.AddComponent<Renderer>();
        return go;
    }

    /// <summary>
    /// SetParent with false keeps the new object's local values, so the position set next is in the
    /// parent's local space and the parent's scale applies to it.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Adds the Rigidbody with the given mass and gravity flag. Players pass gravity true, while
    /// missiles and rambo drones pass false.
    /// </summary>
    static Rigidbody Body(GameObject go, float mass, bool gravity)
    {
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.mass = mass;
        rb.useGravity = gravity;
        return rb;
    }

    /// <summary>
    /// Both the Menu scene and the Game pause panel give this template to a Missions_Display. It
    /// holds three text children (name, target, reward) and a "collect" button, which
    /// ResearchLockOn in Program finds by name.
    /// </summary>
    static GameObject MissionTemplate()
    {
        GameObject mission = Prefab("Mission", true);
        foreach (string part in new[] { "name", "target", "reward" })
            Text(part, mission.transform);
        MakeButton("collect", mission.transform, "Collect");
        return mission;
    }

    /// <summary>
    /// Shared body of the three drone kinds, scaled by level: health is 20*level, xp is 10*level
    /// and money is 50*level. For example, level 3 gives 60 health, 30 xp and 150 money. The
    /// movement values are the same at every level.
    /// </summary>
    static GameObject Drone(string name, int level, GameObject explosion)
    {
        GameObject drone = Solid(Prefab(name, false), new Vector3(1.5f, 0.6f, 1.5f), "Enemy", EnemyLayer);
        // The Core is its own box collider tagged EnemyVulnerable, on the enemy layer, a 0.5 cube
        // placed above the body's centre.
        Solid(Child("Core", drone, new Vector3(0, 0.8f, 0)), new Vector3(0.5f, 0.5f, 0.5f), "EnemyVulnerable", EnemyLayer);
        Enemy_Movement move = drone.AddComponent<Enemy_Movement>();
        (move.moveinterval, move.randomrange, move.minmovedistance, move.maxmovedistance) = (1, 2, 2, 6);
        (move.speed, move.rotationspeed) = (2, 2);
        (move.maxx, move.minx, move.maxy, move.miny, move.maxz, move.minz) = (8, 8, 4, 4, 8, 8);
        Health health = drone.AddComponent<Health>();
        health.max_health = 20 * level;
        health.explosion = explosion;
        Rewards rewards = drone.AddComponent<Rewards>();
        (rewards.xp, rewards.money) = (10 * level, 50 * level);
        return drone;
    }

    /// <summary>
    /// Every bad, neutral and good platform has a Values component, and Program counts platforms by
    /// that component. The start and shadow platforms are built without it, so they are not
    /// counted.
    /// </summary>
    static GameObject Platform(string name, int layer = 0)
    {
        GameObject platform = Solid(Prefab(name, false), new Vector3(4, 0.5f, 4), "Platform", layer);
        platform.AddComponent<Values>().y_rotation = 360;
        return platform;
    }

    static void Game()
    {
        // These four pairs are set before anything is built. Player missiles pass through players
        // and each other, and enemy missiles pass through enemies and each other.
        Physics.IgnoreLayerCollision(PlayerLayer, MissileLayer);
        Physics.IgnoreLayerCollision(MissileLayer, MissileLayer);
        Physics.IgnoreLayerCollision(EnemyLayer, EnemyMissileLayer);
        Physics.IgnoreLayerCollision(EnemyMissileLayer, EnemyMissileLayer);

        // The start platform is a plain 6x1x20 box. The shadow platform is raised to (0, 3, 7) on
        // ShadowLayer, where Program later drops the player.
        Solid(new GameObject("Start Platform"), new Vector3(6, 1, 20), "Platform");
        GameObject shadow = Solid(new GameObject("Shadow Platform"), new Vector3(6, 0.5f, 6), "Platform", ShadowLayer);
        shadow.transform.position = new Vector3(0, 3, 7);

        // These prefabs are built once, and the same objects are handed to all four players and
        // all drones below.
        GameObject explosion = Prefab("Explosion", false);
        explosion.AddComponent<Destroy>();
        // The player missile has a trigger collider and a gravity-free Rigidbody of mass 1. The
        // enemy missile below has a solid collider and a mass of 0.01.
        GameObject missile = Solid(Prefab("Missile", false), Vector3.one * 0.3f, "Untagged", MissileLayer, true);
        Body(missile, 1, false);
        GameObject shield = Solid(Prefab("Invincibility Shield", false), Vector3.one * 2, "Untagged", PlayerLayer, true);
        GameObject laser = Prefab("Laser", false);
        laser.AddComponent<LineRenderer>();
        GameObject enemyMissile = Solid(Prefab("Enemy Missile", false), Vector3.one * 0.3f, "EnemyMissile", EnemyMissileLayer);
        Body(enemyMissile, 0.01f, false);
        Child("SmokeEffect", enemyMissile, Vector3.zero).AddComponent<ParticleSystem>();

        // The JSON file overwrites the generator's fields first. The seven lists are then replaced
        // by new empty lists, so only the prefabs built in this method fill them.
        world_generator world = new GameObject("World").AddComponent<world_generator>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Data, "world_generator.json")), world);
        (world.players, world.fighters, world.supports, world.rambo) = (new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>());
        (world.bad, world.neutral, world.good) = (new List<GameObject>(), new List<GameObject>(), new List<GameObject>());
        // Builds "player 1" to "player 4". Each is a gravity cube tagged Player, and all four
        // share one missile, shield, explosion and laser.
        for (int i = 1; i <= 4; i++)
        {
            GameObject cube = Solid(Prefab("player " + i, false), Vector3.one, "Player", PlayerLayer);
            Body(cube, 1, true);
            Player player = cube.AddComponent<Player>();
            (player.missile, player.invincibility_shield, player.explosion, player.laser) = (missile, shield, explosion, laser);
            world.players.Add(cube);
        }
        // Each pass builds one level n of every drone and platform kind, in the same order:
        // fighter, support, rambo, then bad, neutral and good platform.
        for (int n = 1; n <= Levels; n++)
        {
            GameObject fighter = Drone("Attack Drone" + n, n, explosion);
            // Only the fighter's damage grows with the level, at 5*n. Fire rate, range, field of
            // view and projectile values are fixed.
            Shooting_missiles_enemy gun = fighter.AddComponent<Shooting_missiles_enemy>();
            (gun.missile, gun.attackspeed, gun.attackspeed_randomrange, gun.attackrange, gun.fov) = (enemyMissile, 5, 2, 30, 60);
            (gun.projectilespeed, gun.projectilerotationspeed, gun.damage, gun.projectiletime) = (12, 1, 5 * n, 5);
            world.fighters.Add(fighter);

            GameObject support = Drone("Support Drone" + n, n, explosion);
            (support.GetComponent<Health>().max_shield, support.GetComponent<Health>().shield_regen) = (10 * n, n);
            world.supports.Add(support);

            GameObject rambo = Drone("Rambo Drone" + n, n, explosion);
            // The rambo drone gets a gravity-free Rigidbody of mass 2, ram damage n, and explosion
            // damage 10*n with range 5.
            Body(rambo, 2, false);
            rambo.AddComponent<Enemy_Ram_Damage>().ramdamage = n;
            Explosion_Damage blast = rambo.AddComponent<Explosion_Damage>();
            (blast.explosion_damage, blast.range) = (10 * n, 5);
            world.rambo.Add(rambo);

            GameObject bad = Platform("Bad Platform" + n);
            // The hazard kind cycles with (n-1)%4. Lava comes at n 1 and 5 (damage 5 and 25),
            // spike at 2 and 6 (damage 2 and 6), space mine at 3 and 7 (damage 60 and 140), and
            // seeker at 4 and 8.
            switch ((n - 1) % 4)
            {
                case 0: bad.AddComponent<Lava>().damage = 5 * n; break;
                case 1: bad.AddComponent<Spike>().damage = n; break;
                case 2:
                    Space_Mine mine = bad.AddComponent<Space_Mine>();
                    (mine.damage, mine.explosion_effect) = (20 * n, explosion);
                    // The detonator sits at the origin of a "Mine" child placed one unit above the
                    // platform. It is a thin 0.2x1x0.2 box carrying Mine_Detonator.
                    GameObject detonator = Child("Detonator", Child("Mine", bad, new Vector3(0, 1, 0)), Vector3.zero);
                    Solid(detonator, new Vector3(0.2f, 1, 0.2f), "Platform").AddComponent<Mine_Detonator>();
                    break;
                default:
                    // The seeker is a 0.25x2x0.25 pole, two units above the platform. It carries
                    // both Seeker and its own Spike with damage n.
                    GameObject seeker = Solid(Child("Seeker", bad, new Vector3(0, 2, 0)), new Vector3(0.25f, 2, 0.25f), "Platform");
                    Seeker seek = seeker.AddComponent<Seeker>();
                    (seek.rotationspeed, seek.distance, seek.speed) = (2, 30, 1.5f);
                    seeker.AddComponent<Spike>().damage = n;
                    break;
            }
            world.bad.Add(bad);
            world.neutral.Add(Platform("Neutral Platform" + n));
            world.good.Add(Platform("Good Platform" + n));
            // Index n-1 is the good platform added on the line above. Its regeneration is 1 +
            // 0.5*n, so 1.5 at n = 1 and 5 at n = 8.
            world.good[n - 1].AddComponent<Energy_Regen>().regeneration = 1 + 0.5f * n;
        }

        // The MainCamera tag is what Camera.main looks up, so Program's aiming and on-screen
        // checks depend on it.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<cameracontrol>();
        camera.AddComponent<Transparency>();

        // A root canvas with no parent and zero size, placed at the origin, that holds all of the
        // Game UI.
        Transform canvas = Ui("Canvas", null, 0, 0, 0, 0).transform;
        // The bars and their texts are children of the HUD. Program's Hud() joins the HUD's texts
        // and reads the Thrust Bar's x scale by name.
        bars_script bars = Ui("HUD", canvas).AddComponent<bars_script>();
        bars.healthbar = (RectTransform)Ui("Health Bar", bars.transform).transform;
        bars.shieldbar = (RectTransform)Ui("Shield Bar", bars.transform).transform;
        bars.thrustbar = (RectTransform)Ui("Thrust Bar", bars.transform).transform;
        bars.xpbar = (RectTransform)Ui("XP Bar", bars.transform).transform;
        bars.healthtext = Text("Health", bars.transform);
        bars.shieldtext = Text("Shield", bars.transform);
        bars.xptext = Text("XP", bars.transform);
        bars.moneytext = Text("Money", bars.transform);
        bars.LockOn = Ui("LockOn", bars.transform);
        // The lock-on panel starts hidden. Program reads its activeSelf after pressing T.
        bars.LockOn.SetActive(false);
        bars.LockOnDistanceText = Text("Distance", bars.LockOn.transform);
        bars.LockOnDurationText = Text("Duration", bars.LockOn.transform);
        bars.LockOnHPText = Text("HP", bars.LockOn.transform);
        // The HUD button sits at (60, 690) and calls Change_Scene with "Menu". The
        // Change_Scene_Button it targets is added to the canvas itself.
        MakeButton("Menu", canvas, "Menu", 60, 690).onClick.AddPersistentListener(canvas.gameObject.AddComponent<Change_Scene_Button>(), "Change_Scene", "Menu");
        // The TextMeshProUGUI and AdjustTimeScale share one object, and Program reads the time
        // scale text with Label.
        Ui("Time Scale", canvas).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<AdjustTimeScale>();

        // The Pause Panel is the Pause object's first child, which Program checks with GetChild(0)
        // after resuming.
        Pause_Menu pause = Ui("Pause", canvas).AddComponent<Pause_Menu>();
        pause.pause_menu = Ui("Pause Panel", pause.transform);
        pause.missions = Ui("Missions", pause.pause_menu.transform).AddComponent<Missions_Display>();
        pause.missions.mission_template = MissionTemplate();
        // Resume calls UnPause and Quit calls Quit on the same Pause_Menu.
        MakeButton("Resume", pause.pause_menu.transform, "Resume").onClick.AddPersistentListener(pause, "UnPause");
        MakeButton("Quit", pause.pause_menu.transform, "Quit").onClick.AddPersistentListener(pause, "Quit");

        // The Manager carries shadow_walk and log, and no fields are set on either here.
        GameObject manager = new GameObject("Manager");
        manager.AddComponent<shadow_walk>();
        manager.AddComponent<log>();
    }
}
