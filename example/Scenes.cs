// The engine's part that Unity's editor would hold: the scenes and prefabs that the scripts open and load by
// name, with the objects, tags, children and inspector values that the scripts look up. Art is a blank
// placeholder: plain objects with an empty Renderer.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds every scene and prefab the scripts ask for by name; Register has to run before the first
/// scene is loaded, because Engine.Open throws ArgumentException for a name with no builder.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Each builder runs anew whenever its scene opens, so no object is shared between two
        // opens of a scene.
        Engine.Scene("MenuScene", MenuScene);
        Engine.Scene("SplashScreen", () => Add<SplashScreen>(Make("Splash").AddComponent<Image>().gameObject, s => s.loadDuration = 1));
        Engine.Scene("MainScene", MainScene);
        Engine.Scene("PauseMenu", () => Add<Resume>(Make("Resume"), r => r.sceneName = "PauseMenu"));
        Engine.Scene("VictoryScene", () => Add<Victory>(Make("Victory"), v => v.sceneName = "MenuScene"));
        // The Hell and GameOver scenes hold only a placeholder renderer and no script, so nothing
        // runs in them.
        Engine.Scene("HellScene", () => Make("Hell").AddComponent<Renderer>());
        Engine.Scene("GameOverScene", () => Make("GameOver").AddComponent<Renderer>());

        // Engine.Load builds each resource on its first Resources.Load and then caches it, so
        // every later Instantiate copies the same template, which was built outside any scene.
        Engine.Resource("Bullet/AveMariaBullet", AveMariaBullet);
        // Player bullets are tagged BulletPlayer and sit one unit right of their origin, at x 1;
        // the monster bullet below is tagged Bullet and has no offset.
        Engine.Resource("Bullet/AmenBullet", () => Bullet<Bullet>("AmenBullet", "BulletPlayer", 1, b => { b.speed = 10; b.lifeTime = 2; b.damage = 1; }));
        Engine.Resource("Bullet/MachineGunBullet", () => Bullet<MachineGunBullet>("MachineGunBullet", "BulletPlayer", 1, b =>
        {
            b.speed = 12;
            b.lifeTime = 1.5f;
            b.damage = 1;
            b.bulletsPerTime = 5;
            b.timeBetweenBullets = 0.1f;
            b.timeBetweenShots = 1;
        }));
        Engine.Resource("Bullet/MonsterBullet", () => Bullet<MonsterBullet>("MonsterBullet", "Bullet", 0, b => { b.speed = 6; b.lifeTime = 3; b.damage = 1; }));
        Engine.Resource("Bullet/MuroDellaFede", () =>
        {
            var wall = Make("MuroDellaFede");
            // The shield starts hidden under the wall, and the wall itself has no renderer or
            // collider.
            Make("Shield", wall.transform, active: false).AddComponent<Renderer>();
            return Add<MuroDellaFede>(wall, m => m.lifeTime = 5).gameObject;
        });
        Engine.Resource("Explosion", () => Make("Explosion").AddComponent<ParticleSystem>().gameObject);
    }

    /// <summary>
    /// Parents first and then sets the local position, so x and y are offsets from the parent; the
    /// active flag comes last, and an inactive object's collider is skipped by Engine.Colliders.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Applies the inspector values right after the component is attached, so they are in place
    /// before the frame loop calls Start.
    /// </summary>
    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    static AudioSource Sound(string name, Transform parent = null) => Make(name, parent).AddComponent<AudioSource>();

    static void MenuScene()
    {
        var menu = Make("Menu");
        Add<Menu>(menu, m =>
        {
            // The two backgrounds and the instructions are children of Menu, while SceneController
            // sits on a root object of its own.
            m.backgrouns = new[] { Make("Background1", menu.transform).AddComponent<Animation>(), Make("Background2", menu.transform).AddComponent<Animation>() };
            m.instructions = Make("Instructions", menu.transform).AddComponent<Animation>();
            m.hallelijah = Sound("Hallelujah", menu.transform);
            m.sceneController = Make("SceneController").AddComponent<SceneController>();
        });
        Make("AudioController").AddComponent<AudioController>().gameObject.AddComponent<AudioSource>();
    }

    static void MainScene()
    {
        // It is tagged MainCamera and placed at z -10 so that Camera.main finds it.
        var camera = Make("Main Camera", tag: "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        // These sounds are only named root objects, and nothing here assigns them to a script.
        foreach (var name in new[] { "Ave1", "Ave2", "Ave3", "AveLoop", "AmenSound", "PadreNostro" }) Sound(name);

        // The example finds this object by the name Player for its status line. Its sphere keeps
        // the default radius of 0.5, so Engine.Triggers' sum-of-radii test has it touch a monster
        // (0.6) when the centres are closer than 1.1, and a bullet (0.3) when they are closer than
        // 0.8.
        var player = Make("Player", tag: "Player", x: -6);
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>();
        player.AddComponent<Renderer>();
        Add<PlayerMovemement>(player, m =>
        {
            m.controllerDeadzone = 0.1f;
            m.speed = 5;
            m.screenCostrain = new Vector3(8, 4, 0);
            m.rotationSpeed = 5;
            m.rollTreshHold = 30;
            m.pitchTreshHold = 30;
            m.audioSourceMain = Sound("EngineSound", player.transform);
            m.audioSourceMoving = Sound("MovingSound", player.transform);
        });
        Add<PlayerHealth>(player, h => { h.damage = 1; h.hitAnimation = player.AddComponent<Animation>(); });
        Add<VoiceRecognition>(player, v => v.volumeDeadZone = 0.1f);
        player.AddComponent<PlayerShooter>();
        Make("SceneController").AddComponent<SceneController>();

        var spawner = Make("MonsterSpawner");
        Add<MonsterSpawner>(spawner, s =>
        {
            // The monster templates are built with Engine.Prefab, outside every scene, so they are
            // never ticked; Regular gets 2 health and moves towards the player, while Strong gets
            // 3 and does not.
            s.monsterTypes = new[] { Monster("RegularMonster", global::Monster.MonsterType.Regular, 2, true), Monster("StrongMonster", global::Monster.MonsterType.Strong, 3, false) };
            // The mixed literals make a float array, so the seven points sit under the spawner at
            // y 4 down to -4, all at x 0.
            s.spawnLocations = Array.ConvertAll(new[] { 4, 3, 1.5f, 0, -1.5f, -3, -4 }, y => Make("SpawnPoint", spawner.transform, y: y));
            s.spawnEvents = new[]
            {
                new SpawnEvent { time = 2, monsterType = SpawnEvent.MonsterType.Regular, spawnPoint = SpawnEvent.SpawnPoint.Mid },
                new SpawnEvent { time = 3, monsterType = SpawnEvent.MonsterType.Strong, spawnPoint = SpawnEvent.SpawnPoint.MidTop },
                new SpawnEvent { time = 3, monsterType = SpawnEvent.MonsterType.Regular, spawnPoint = SpawnEvent.SpawnPoint.MidBottom },
            };
        });

        Add<Bar>(Make("PowerBar").AddComponent<Slider>().gameObject, b => { b.AmountPowerUpOnPrey = 0.2f; b.timeBeforeMultiplierReset = 1; });
        var health = Make("HealthUi");
        // The three health stages start hidden, so the example prints "health stage -" until a
        // script activates one.
        for (int i = 0; i < 3; i++) Make("Health" + i, health.transform, active: false).AddComponent<Renderer>();
        health.AddComponent<HealthUi>();

        // It is made directly rather than with Make so that its transform is a RectTransform,
        // whose rect is set to 20 by 10.
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).rect = new Rect(0, 0, 20, 10);
        var parallax = Make("Parallax", canvas.transform);
        Add<ParallaxSystem>(parallax, p =>
        {
            p.sprite0 = Make("Sprite0", parallax.transform).transform;
            p.sprite1 = Make("Sprite1", parallax.transform).transform;
            p.sprite2 = Make("Sprite2", parallax.transform).transform;
        });
        var pool = Make("ObjectPool");
        for (int i = 0; i < 3; i++)
        {
            // The clouds start at x 0, 30 and 60 and drift left at speed 5; the pool component is
            // added only after all three exist under it.
            var cloud = Make("Cloud" + i, pool.transform, x: i * 30);
            Add<PooledObject>(cloud, c => c.xLimit = -20);
            Add<ObjectConstantMovement>(cloud, m => m.speedX = -5);
        }
        pool.AddComponent<ObjectPool>();
    }

    /// <summary>
    /// Returns the template's Transform, which is what MonsterSpawner.monsterTypes holds.
    /// </summary>
    static Transform Monster(string name, Monster.MonsterType type, int health, bool towardsPlayer) => Engine.Prefab(() =>
    {
        var monster = Make(name, tag: "Monster");
        monster.AddComponent<Renderer>();
        Add<SphereCollider>(monster, c => c.radius = 0.6f);
        var putto = Make("Putto", monster.transform, active: false);
        var points = Make("SpawnPoints", monster.transform);
        var shooting = Make("ShootingPoint", points.transform);
        // Turns the point's right, the way MonsterBullet flies, onto the container's forward, which LookAt aims.
        shooting.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        Add<Monster>(monster, m =>
        {
            m.monsterType = type;
            m.movementSpeedX = 1.5f;
            m.movementSpeedY = 0.5f;
            m.rotationSpeed = 2;
            m.moveTowardsPlayer = towardsPlayer;
            m.maxHealth = health;
            m.putto = putto;
            m.vocina = putto.AddComponent<AudioSource>();
        });
        Add<MonsterShooter>(monster, s => { s.rateoOfFire = 3; s.spawnpointContainer = points.transform; s.shootingTransform = shooting.transform; });
        return monster;
    }).transform;

    /// <summary>A bullet template: collider off and first child hidden, as Bullet.Shoot expects.</summary>
    static GameObject Bullet<T>(string name, string tag, float x, Action<T> set) where T : Bullet
    {
        // T is inferred for Add from set, so the component attached is whichever bullet script the
        // caller names.
        var bullet = Make(name, tag: tag, x: x);
        Add<SphereCollider>(bullet, c => { c.radius = 0.3f; c.enabled = false; });
        Make("Sprite", bullet.transform, active: false).AddComponent<Renderer>();
        return Add(bullet, set).gameObject;
    }

    /// <summary>
    /// Everything but the root starts hidden: the aura, the ray with its three levels, and the
    /// start particles. rayVfx is read back with GetComponent because the ray's component is added
    /// before this script.
    /// </summary>
    static GameObject AveMariaBullet()
    {
        var bullet = Make("AveMariaBullet", x: 1);
        var aura = Make("Aura", bullet.transform, active: false);
        var ray = Make("Ray", bullet.transform, active: false);
        Add<AveMaray_Vfx>(ray, v =>
        {
            v.level1 = Make("Level1", ray.transform, active: false);
            v.level2 = Make("Level2", ray.transform, active: false);
            v.level3 = Make("Level3", ray.transform, active: false);
        });
        return Add<AveMariaBullet>(bullet, b =>
        {
            b.lifeTime = 1;
            b.shootDelay = 2;
            b.lifeTimeIncrement = 50;
            b.rayPointOffset = 2.5f;
            b.rayPointDelayIncrement = 10;
            b.auraVfx = aura;
            b.auraParticle = Make("AuraParticles", aura.transform).AddComponent<ParticleSystem>();
            b.startParticle = Make("StartParticles", bullet.transform, active: false).AddComponent<ParticleSystem>();
            b.rayVfx = ray.GetComponent<AveMaray_Vfx>();
        }).gameObject;
    }
}
