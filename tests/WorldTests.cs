/*
 * Exercises the game's scenes through the `Play` and `Engine` harness. Spoken commands are fed in
 * with `Engine.Hear`, axes are set with `Engine.SetAxis`, and time is advanced with `Engine.Frame`
 * or `Engine.Run`. The tests then check the open scenes, `Time.timeScale`, spawned objects and
 * logged output. The small static helpers below count tagged objects, step frames until a
 * condition holds, move the player by a distance, and build bare `Movement` components, so each
 * test only states its timeline.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class WorldTests
{
    /// <summary>
    /// Compares the expected names with the loaded scenes in `SceneManager` order, so both the
    /// count and the order of scenes must match.
    /// </summary>
    static void AssertOpen(params string[] scenes) =>
        Assert.Equal(scenes, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));

    /// <summary>
    /// Tests detect a spawn or a death by comparing this array's length across frames.
    /// </summary>
    static GameObject[] Monsters() => GameObject.FindGameObjectsWithTag("Monster");

    // Fired monster bullets; templates sit under monsters.
    static GameObject[] Shots() => GameObject.FindGameObjectsWithTag("Bullet").Where(b => b.transform.parent == null).ToArray();

    /// <summary>
    /// Checks the condition before each frame, so no frame runs if it already holds; the 1200-frame
    /// cap ends a wait that never succeeds, and the caller's next assertion reports it.
    /// </summary>
    static void RunUntil(System.Func<bool> done)
    {
        for (int i = 0; i < 1200 && !done(); i++) Engine.Frame();
    }

    // The player moves 5 a second.
    static void Steer(string axis, float distance)
    {
        // The axis is set fully on, its sign taken from the distance, and the run time is distance
        // over 5: for example, -1.5 gives axis -1 for 0.3 s.
        Engine.SetAxis(axis, distance > 0 ? 1 : -1);
        Engine.Run(Mathf.Abs(distance) / 5);
        // Resetting the axis keeps later frames from moving the player further.
        Engine.SetAxis(axis, 0);
    }

    /// <summary>
    /// The vertical axis is always "MoveY"; only the horizontal axis name and the speed vary
    /// between movers.
    /// </summary>
    static Movement Mover(bool independent, bool automatic, string axis, float speed = 5)
    {
        var m = new GameObject("Mover").AddComponent<Movement>();
        (m.independent, m.automaticMovement, m.horizontalAxis, m.verticalAxis, m.speed) = (independent, automatic, axis, "MoveY", speed);
        return m;
    }

    [Fact]
    public void Menu_AlleluiaPlaysTheIntro_AndOpensSplashAfter8s()
    {
        Play.Open("MenuScene");
        var menu = Object.FindObjectOfType<Menu>();
        Engine.Hear("Alleluia");
        Assert.True(menu.instructions.IsPlaying(""));
        Assert.All(menu.backgrouns, b => Assert.Equal(1, b.playCount));
        Assert.Equal(1, menu.hallelijah.playCount);
        // Running 7.9 s and then 0.2 s more brackets the 8-second mark at which the splash scene
        // must appear.
        Engine.Run(7.9f);
        AssertOpen("MenuScene");
        Engine.Run(0.2f);
        AssertOpen("MenuScene", "SplashScreen");
    }

    [Fact]
    public void Splash_FadesIn_SwapsMenuForMain_FadesOut_RestartsTime()
    {
        Play.Open("MenuScene");
        Engine.Hear("Alleluia");
        // Waits until the splash scene has been added next to the menu.
        RunUntil(() => SceneManager.sceneCount == 2);
        var image = Object.FindObjectOfType<UnityEngine.UI.Image>();
        Engine.Run(0.5f);
        // An alpha near 0.5 after 0.5 s means the fade-in takes about a second.
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Engine.Run(0.55f);
        // At about 1.05 s, time is frozen while the menu is replaced by the main scene.
        Assert.Equal(0, Time.timeScale);
        AssertOpen("SplashScreen", "MainScene");
        Engine.Run(0.5f);
        Assert.InRange(image.color.a, 0.2f, 0.5f);
        Engine.Run(0.5f);
        Assert.Equal(1, Time.timeScale);
        AssertOpen("MainScene");
        // Output logged from here on is captured, so a reaction to the next command would show up
        // in it.
        var log = Log();
        Engine.Hear("Alleluia"); // the closed menu no longer listens
        Assert.Empty(log);
    }

    [Fact]
    public void Profanity_FreezesTimeInHell_AndAlzatiECamminaRespawns()
    {
        var player = Play.MainScene();
        Engine.Hear("Porco dio");
        Assert.Equal(0, Time.timeScale);
        AssertOpen("MainScene", "HellScene");
        Engine.Hear("Alzati e cammina");
        Assert.Equal(1, Time.timeScale);
        AssertOpen("MainScene");
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // shows respawning destroyed the original player.
        Assert.True(player == null);
    }

    [Fact]
    public void Pause_AiutamiSignoreFreezesTime_AndAlleluiaResumes()
    {
        var player = Play.MainScene();
        Engine.Hear("Aiutami Signore");
        Assert.Equal(0, Time.timeScale);
        AssertOpen("MainScene", "PauseMenu");
        Engine.Frame();
        Engine.Hear("Alleluia");
        Assert.Equal(1, Time.timeScale);
        AssertOpen("MainScene");
        Assert.True(player != null);
        // After a pause and resume, profanity still opens hell, and Alleluia there does not
        // restart time.
        Engine.Hear("Porco dio");
        Engine.Hear("Alleluia");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AndateInPace_Quits()
    {
        Play.MainScene();
        Engine.Hear("Andate in pace");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Spawner_SpawnsEachEventAtX10AfterItsDelay_FlagsTheEnd()
    {
        Play.MainScene();
        var spawner = Object.FindObjectOfType<MonsterSpawner>();
        // Each tuple is the time at which a monster must appear, its prefab type, and its spawn
        // height.
        foreach (var (at, type, y) in new[] { (2f, "Regular", 0f), (5f, "Strong", 1.5f), (8f, "Regular", -1.5f) })
        {
            Assert.False(spawner.allMonstersSpawned);
            int before = Monsters().Length;
            // Waits for the monster count to rise past its value before this event.
            RunUntil(() => Monsters().Length > before);
            Assert.InRange(Time.time, at, at + 0.05f);
            // The last object found is taken to be the newly spawned monster.
            var monster = Monsters().Last();
            Assert.Equal(type + "Monster(Clone)", monster.name);
            Assert.Equal((10f, y), (monster.transform.position.x, monster.transform.position.y));
        }
        // The flag turns true only once the third event has spawned.
        Assert.True(spawner.allMonstersSpawned);
    }

    [Fact]
    public void Spawner_WrongSetup_LogsAnError_SpawnsNothing()
    {
        var monster = Engine.Prefab(() => new GameObject("M") { tag = "Monster" }).transform;
        var pair = new[] { monster, monster };
        // Each case gives the monster types, the number of spawn points, the number of events, and
        // the word expected in the error: one type with 7 points gives "types", two types with 6
        // points give "locations", and two types with 7 points but no events give "events".
        foreach (var (types, points, events, error) in new[] { (new[] { monster }, 7, 1, "types"), (pair, 6, 1, "locations"), (pair, 7, 0, "events") })
        {
            var log = new List<string>();
            MonsterSpawner spawner = null;
            Play.Build(() =>
            {
                Engine.Output = log.Add;
                spawner = new GameObject("Spawner").AddComponent<MonsterSpawner>();
                spawner.monsterTypes = types;
                spawner.spawnLocations = Enumerable.Range(0, points).Select(i => new GameObject("Point")).ToArray();
                spawner.spawnEvents = Enumerable.Range(0, events).Select(i => new SpawnEvent()).ToArray();
            });
            Engine.Run(1);
            // The optional "spawn " lets one pattern match every case, and exactly one log line
            // must be written.
            Assert.Matches("^error: Monster (spawn )?" + error + " not defined", Assert.Single(log));
            Assert.False(spawner.enabled);
            Assert.Empty(Monsters());
        }
    }

    [Fact]
    public void Monsters_MoveTowardPlayer_ShootHim_DieAfterMaxHealthHits()
    {
        var player = Play.MainScene();
        var monster = Place(0, 4, 2);
        Engine.Run(1);
        // After 1 s the monster has moved 1.5 left but only 0.5 down.
        Assert.Equal(2.5f, monster.position.x, 2);
        Assert.Equal(1.5f, monster.position.y, 2); // pursues down no faster than up
        Engine.Run(2.1f);
        var shot = Assert.Single(Shots()).GetComponent<MonsterBullet>().transform;
        var from = shot.position;
        Engine.Frame();
        // A dot product above 0.99 means the shot flies within about 8 degrees of the line to the
        // player.
        Assert.True(Vector3.Dot((shot.position - from).normalized, (player.transform.position - from).normalized) > 0.99f);
        // The monster survives the first Amen and dies on the second, 0.6 s after each.
        Engine.Hear("Amen");
        Engine.Run(0.6f);
        Assert.True(monster != null);
        Engine.Hear("Amen");
        Engine.Run(0.6f);
        Assert.True(monster == null);
        var putto = GameObject.Find("Putto");
        // The putto is detached from the dead monster and plays its sound once.
        Assert.Null(putto.transform.parent);
        Assert.Equal(1, putto.GetComponent<AudioSource>().playCount);
    }

    [Fact]
    public void StrongMonster_KeepsHeight_TurnsHoldingFire_GoesPastTheEdge()
    {
        Play.MainScene();
        var monster = Place(1, 0, 3);
        Engine.Run(2);
        // After 2 s the monster faces along -x.
        Assert.Equal(-1f, (monster.rotation * Vector3.right).x, 3);
        // The player needs 0.5 s to move 2.5 right.
        Steer("Horizontal", 2.5f); // the player passes under it
        Engine.Run(0.7f);
        Assert.Empty(Shots()); // unheld, it would have fired by now
        Engine.Run(1.5f);
        // After turning, the monster faces +x and has fired exactly once, with its height
        // unchanged at 3.
        Assert.Equal(1f, (monster.rotation * Vector3.right).x, 2);
        Assert.Single(Shots());
        Assert.Equal(3f, monster.position.y);
        Engine.Run(2.5f);
        // The monster is destroyed once it has moved on past the edge.
        Assert.True(monster == null);
    }

    [Fact]
    public void Player_IsHurtByMonstersAndBullets_DiesAtZero_GameOverOnce()
    {
        var player = Play.MainScene();
        Place(1, -5, 0);
        Engine.Run(0.1f);
        // One contact with a monster drops the displayed health to 2.
        Assert.True(Shown("Health2"));
        Place(1, 2, 2); // shoots him from above
        Engine.Run(4);
        Assert.True(Shown("Health1"));
        var log = Log();
        Place(1, -5, 0);
        Place(1, -5, 0); // two hits at once: one death
        Engine.Run(0.1f);
        // Two monsters touching the player in the same frame log exactly one explosion.
        Assert.Single(log, "created Explosion(Clone)");
        Assert.False(player.GetComponent<Renderer>().enabled);
        // Game over is not open 1.7 s after death, and is open by 1.9 s, with time frozen.
        Engine.Run(1.6f);
        AssertOpen("MainScene");
        Engine.Run(0.2f);
        AssertOpen("MainScene", "GameOverScene");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Victory_WhenTheWavesLastMonsterDies_AlleluiaToMenu()
    {
        var player = Play.MainScene();
        // Kill steers to an absolute height by moving the difference from the player's current
        // height, says Amen once per hit, and then waits 1.5 s.
        void Kill(float y, int hits)
        {
            Steer("Vertical", y - player.transform.position.y);
            for (int i = 0; i < hits; i++) Engine.Hear("Amen");
            Engine.Run(1.5f);
        }
        // Waits until just past the first spawn at 2 s.
        Engine.Run(2.1f);
        Kill(0, 2); // the first, before the wave is over
        AssertOpen("MainScene");
        Engine.Run(4.5f);
        Kill(-1.5f, 2); // the third, while the strong one lives
        AssertOpen("MainScene");
        // The strong monster at 1.5 needs three hits; its death ends the wave and opens victory.
        Kill(1.5f, 3);
        AssertOpen("MainScene", "VictoryScene");
        Engine.Frame();
        // In the victory scene, profanity does not open hell, and Alleluia returns to the menu
        // alone with time running.
        Engine.Hear("Porco dio");
        Engine.Hear("Alleluia");
        AssertOpen("MenuScene");
        Assert.Equal(1, Time.timeScale);
        Engine.Frame();
        // The menu reached from victory still reacts to Alleluia and opens the splash after 8 s.
        Engine.Hear("Alleluia");
        Engine.Run(8.1f);
        AssertOpen("MenuScene", "SplashScreen");
    }

    [Fact]
    public void Background_ParallaxCyclesSprites_PoolTakesCloudsBack()
    {
        Play.MainScene();
        var sprites = Enumerable.Range(0, 3).Select(i => GameObject.Find("Sprite" + i).transform).ToArray();
        var cloud = GameObject.Find("Cloud0").transform;
        var resets = new List<int>();
        float pooledX = 0, pooledAt = 0;
        for (int f = 0; f < 250; f++)
        {
            // Records the x position of the three sprites and then the cloud, in that order,
            // before the frame.
            var before = sprites.Append(cloud).Select(s => s.localPosition.x).ToArray();
            Engine.Frame();
            // Any increase in x is a wrap, and a wrapped sprite must land exactly at 20.
            for (int i = 0; i < 3; i++)
                if (sprites[i].localPosition.x > before[i])
                {
                    resets.Add(i);
                    Assert.Equal(20f, sprites[i].localPosition.x);
                }
            if (cloud.localPosition.x > before[3]) (pooledX, pooledAt) = (cloud.localPosition.x, Time.time);
        }
        // The sprites must wrap in the cycle 0, 1, 2 and then repeat it.
        Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }, resets.Take(6));
        Assert.Equal(77.36f, pooledX);
        Assert.InRange(pooledAt, 3.9f, 4.1f); // from 0 to the limit -20 at 5 a second
    }

    [Fact]
    public void AudioController_StaysWhenAnotherSceneIsLoadedAlone()
    {
        Play.Open("MenuScene");
        var audio = Object.FindObjectOfType<AudioController>();
        // Loading a scene in single mode unloads the menu, but the same `AudioController` instance
        // must survive.
        SceneManager.LoadScene("MainScene");
        Assert.Same(audio, Object.FindObjectOfType<AudioController>());
    }

    [Fact]
    public void Movement_FollowsAutomaticDirectionFacingIt_OrItsOwnAxes()
    {
        Movement auto = null, manual = null;
        // The automatic mover gets speed 2 and the manual one speed 3, both reading horizontal
        // axis "MoveX".
        Play.Build(() => (auto, manual) = (Mover(true, true, "MoveX", 2), Mover(true, false, "MoveX", 3)));
        auto.rotateWithMovement = true;
        auto.AutomaticDirection = Vector3.up;
        Engine.SetAxis("MoveY", -1);
        Engine.Run(1);
        // The automatic mover goes 2 up along its set direction, ignoring MoveY at -1, and turns
        // to face that direction.
        Assert.Equal(2f, auto.transform.position.y, 3);
        Assert.Equal(1f, auto.transform.forward.y, 3);
        // The manual mover follows MoveY down at its speed of 3.
        Assert.Equal(-3f, manual.transform.position.y, 3);
    }

    [Fact]
    public void Movement_IgnoresSmallInput_AxesWhenDependentOrAutomatic()
    {
        Movement[] movers = null;
        // The first mover gets input of 0.05 on its axis, the second is dependent, and the third
        // is automatic; none may move along x.
        Play.Build(() => movers = new[] { Mover(true, false, "Small"), Mover(false, false, "Full"), Mover(true, true, "Full") });
        Engine.SetAxis("Small", 0.05f);
        Engine.SetAxis("Full", 1);
        Engine.Run(1);
        Assert.All(movers, m => Assert.Equal(0f, m.transform.position.x));
    }

    [Fact]
    public void Test_MovesFiveUnitsASecondAlongX()
    {
        Transform t = null;
        Play.Build(() => t = new GameObject("Test").AddComponent<Test>().transform);
        var x = t.position.x;
        Engine.Run(1);
        // The Test component moves its object 5 units along x in one second.
        Assert.Equal(5f, t.position.x - x, 3);
    }

    [Fact]
    public void DemoBar_PicksAFillEvery2s_EasesTheDelta_OnItsOwnMaterial()
    {
        Renderer renderer = null;
        Material original = null;
        Play.Build(() =>
        {
            var bar = new GameObject("Bar");
            renderer = bar.AddComponent<Renderer>();
            original = renderer.material;
            bar.AddComponent<SimpleBarExample.DemoBarAnimator>(); // changeSpeed 0.5, dampening 5
        });
        // The material read after the component starts is compared with the original at the end,
        // to show the component worked on its own copy.
        var material = renderer.material;
        var changes = new List<float>();
        for (int f = 0; f < 250; f++)
        {
            float fill = material.GetFloat("_Fill"), delta = material.GetFloat("_Delta");
            Engine.Frame();
            float now = material.GetFloat("_Fill");
            // Frames without a new fill are skipped; only picks are checked.
            if (now == fill) continue;
            changes.Add(Time.time);
            Assert.InRange(delta, -0.001f, 0.001f); // eased back to zero since the last pick
            // After a pick, the delta equals the fill jump times 1 - 5/60: for example, a jump of
            // 0.4 gives about 0.367.
            Assert.Equal((now - fill) * (1 - 5 / 60f), material.GetFloat("_Delta"), 0.001f);
        }
        // Within 250 frames, picks happen at about 2 s and 4 s.
        Assert.Equal(new[] { 2.0, 4.0 }, changes.Select(t => System.Math.Round(t, 1)));
        // The original material's fill stays 0.
        Assert.Equal(0, original.GetFloat("_Fill"));
    }

    [Fact]
    public void Respawn_LeavesNoStaleSceneController()
    {
        Play.MainScene();
        // After each respawn, profanity must still open hell and the pause command the pause menu,
        // so the reloaded scene still answers commands.
        Engine.Hear("Alzati e cammina");
        Engine.Frame();
        Engine.Hear("Porco dio");
        AssertOpen("MainScene", "HellScene");
        Engine.Hear("Alzati e cammina");
        Engine.Frame();
        Engine.Hear("Aiutami Signore");
        AssertOpen("MainScene", "PauseMenu");
    }
}
