using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PlayerTests
{
    /// <summary>
    /// The order matters: tests take steps by index and hear them out of order on purpose.
    /// </summary>
    static readonly string[] Prayer = { "Padre nostro", "Che sei nei cieli", "Sia santificato il tuo nome", "E venga il tuo regno", "Sia fatta la tua volonta" };

    /// <summary>
    /// Reads the power-up slider held by the scene's Bar component, so tests can check its value
    /// after each event.
    /// </summary>
    static Slider Bar() => Object.FindObjectOfType<Bar>().powerUpBar;

    // The bar reaches 1 after five steps; one more event arms the shield.
    static void FillBar()
    {
        foreach (var step in Prayer) Engine.Hear(step);
        Engine.Hear(Prayer[0]);
    }

    [Fact]
    public void Moving_AxesMovePlayerUpToScreenLimitsAndTiltIt()
    {
        var player = Play.MainScene().transform;
        // An axis of 0.05 must not move the player at all; the exact comparison with the start x
        // of -6 fails on any drift.
        Engine.SetAxis("Horizontal", 0.05f);
        Engine.Run(0.5f);
        Assert.Equal(-6f, player.position.x);
        Engine.SetAxis("Horizontal", 1);
        Engine.Run(0.5f);
        // Half a second at full axis moves about 2.5 units from -6, so the range brackets roughly
        // 5 units a second; tilting shows as a rotation z above 0.2.
        Assert.InRange(player.position.x, -3.6f, -3.4f);
        Assert.True(player.rotation.z > 0.2f);
        Engine.SetAxis("Vertical", -1);
        // Three seconds of full right and down is more than enough to reach the edges, so the end
        // point sits at the limit near x 8, y -4 rather than beyond it.
        Engine.Run(3);
        var end = player.position;
        Assert.InRange(end.x, 7.9f, 8f);
        Assert.InRange(end.y, -4f, -3.9f);
        // With CanMove off, opposite axes for half a second must leave the position exactly as it
        // was; the main sound counts a single play over the whole test.
        player.GetComponent<PlayerMovemement>().CanMove = false;
        Engine.SetAxis("Horizontal", -1);
        Engine.SetAxis("Vertical", 1);
        Engine.Run(0.5f);
        Assert.Equal(end, player.position);
        Assert.Equal(1, player.GetComponent<PlayerMovemement>().audioSourceMain.playCount);
    }

    [Fact]
    public void Amen_FiresCopyThatFliesRightAndExpiresWithSound()
    {
        Play.MainScene();
        var sound = GameObject.Find("AmenSound").GetComponent<AudioSource>();
        var log = Log();
        Engine.Hear("Amen");
        // A heard Amen copies the scene's already cloned bullet, hence the doubled Clone suffix;
        // the first clone stays put at x -5.
        var shot = GameObject.Find("AmenBullet(Clone)(Clone)");
        Assert.Equal(1, sound.playCount);
        Engine.Run(1);
        Assert.InRange(shot.transform.position.x, 4.5f, 5.5f);
        Assert.Equal(-5f, GameObject.Find("AmenBullet(Clone)").transform.position.x, 3);
        // Space fires just as the word does: the test expects a second sound play and a second
        // copy in the log.
        Engine.Press(KeyCode.Space);
        Engine.Frame();
        Assert.Equal(2, sound.playCount);
        Assert.Equal(2, log.Count(l => l == "created AmenBullet(Clone)(Clone)"));
        // The shot outlives one second plus a frame and is gone a second later, so its lifetime
        // falls between those two times.
        Assert.False(shot == null);
        Engine.Run(1);
        Assert.True(shot == null);
    }

    [Fact]
    public void Burst_FiresSpacedShotsFreezesPlayerAndDropsCallsUntilCooldownEnds()
    {
        var player = Play.MainScene().transform;
        var log = Log();
        int Shots() => log.Count(l => l == "created MachineGunBullet(Clone)(Clone)");
        Engine.Hear("Sempre sia lodato");
        // Holding right during the burst shows that firing freezes the player: x stays exactly -6
        // until the burst is over.
        Engine.SetAxis("Horizontal", 1);
        Assert.Equal(1, Shots());
        Engine.Run(0.25f);
        // The first shot comes at once and the rest are spaced so that three fall within 0.25 s
        // and five within 0.45 s.
        Assert.Equal(3, Shots());
        // A repeat call during the burst adds no shots beyond the five.
        Engine.Hear("Sempre sia lodato");
        Engine.Run(0.2f);
        Assert.Equal(5, Shots());
        Assert.Equal(-6f, player.position.x);
        Engine.Run(0.2f);
        Assert.True(player.position.x > -5.5f);
        // At 0.65 s this call falls in the cooldown and is dropped, not queued, so no shot
        // follows; the call at 1.65 s fires at once.
        Engine.Hear("Sempre sia lodato");
        Engine.Run(0.8f);
        Assert.Equal(5, Shots());
        Engine.Run(0.2f);
        Engine.Hear("Sempre sia lodato");
        Assert.Equal(6, Shots());
    }

    [Fact]
    public void Laser_ThirdPhraseFiresAtOnceKillsInReachSparesPlayerAndShakesCamera()
    {
        Play.MainScene();
        var camera = GameObject.Find("Main Camera").transform;
        var rest = camera.position;
        // Two strong monsters sit within the laser's reach at (0, 0) and (2, -1), and one sits
        // beyond it at x 14.
        Transform mid = Place(1, 0, 0), low = Place(1, 2, -1), far = Place(1, 14, -1);
        Engine.Hear("Ave Maria");
        Engine.Hear("Piena di grazia");
        // The third phrase in order fires the level-3 laser at once, without the charge delay that
        // shorter sequences wait for.
        Engine.Hear("Il signore e con te");
        Assert.True(Shown("Level3"));
        Engine.Run(0.3f);
        Assert.NotEqual(rest, camera.position);
        Engine.Run(0.3f);
        Assert.True(mid == null && low == null);
        // 0.4 matches two kills at the 0.2 per hit seen in the prayer test; by 0.6 s the camera is
        // back exactly at rest.
        Assert.Equal(0.4f, Bar().value, 3);
        Assert.Equal(rest, camera.position);
        // The player steps into the top ray, which stays where it was fired.
        Engine.SetAxis("Horizontal", 1);
        Engine.Run(0.4f);
        Engine.SetAxis("Horizontal", 0);
        Engine.SetAxis("Vertical", 1);
        Engine.Run(0.2f);
        Engine.SetAxis("Vertical", 0);
        Engine.Run(0.5f);
        Assert.True(Shown("Player"));
        // The far monster survives, so the ray's reach ends short of x 14.
        Assert.False(far == null);
    }

    [Fact]
    public void Prayer_StepsInOrderAndHitsFillBarAndFullBarArmsShield()
    {
        var player = Play.MainScene();
        var bar = Bar();
        Engine.Hear(Prayer[0]);
        Assert.Equal(0.2f, bar.value, 3);
        // Skipping a step leaves the bar unchanged; the skipped step, heard next, still counts.
        Engine.Hear(Prayer[2]);
        Assert.Equal(0.2f, bar.value, 3);
        Engine.Hear(Prayer[1]);
        Assert.Equal(0.4f, bar.value, 3);
        // A regular monster at x -2 lies in the Amen shot's path, and its hit adds 0.2.
        Place(0, -2, 0);
        Engine.Hear("Amen");
        Engine.Run(0.5f);
        Assert.Equal(0.6f, bar.value, 3);
        Engine.Hear(Prayer[2]);
        Engine.Hear(Prayer[3]);
        Assert.Equal(1f, bar.value, 3);
        Engine.Hear(Prayer[4]);
        Engine.Hear("Misericordia");
        Assert.True(player.GetComponent<PlayerHealth>().shield);
    }

    [Fact]
    public void Shield_FullBarRaisesItForLifeTimeAndEmptiesBarOnce()
    {
        var health = Play.MainScene().GetComponent<PlayerHealth>();
        // Misericordia with an empty bar does nothing.
        Engine.Hear("Misericordia");
        Assert.False(health.shield);
        FillBar();
        Engine.Hear("Misericordia");
        Assert.True(health.shield && Shown("Shield"));
        Assert.Equal(0f, Bar().value);
        // While the shield is up, swearing neither plays the hit animation nor lowers health.
        Engine.Hear("Cazzo");
        Assert.False(health.hitAnimation.isPlaying || Shown("Health2"));
        Engine.Run(4);
        // Misericordia with the emptied bar does not extend the shield, which falls between 4 and
        // 5.1 s after it was cast.
        Engine.Hear("Misericordia");
        Assert.True(health.shield);
        Engine.Run(1.1f);
        Assert.False(health.shield || Shown("Shield"));
        Engine.Hear("Cazzo");
        Assert.True(Shown("Health2"));
    }

    [Fact]
    public void Swearing_CostsHealthPlaysHitAndShowsStage()
    {
        var hit = Play.MainScene().GetComponent<Animation>();
        // Each swear plays the hit once and steps the display down from Health2 to Health1 to
        // none.
        Engine.Hear("Cazzo");
        Assert.Equal(1, hit.playCount);
        Assert.True(Shown("Health2"));
        Engine.Hear("Merda");
        Assert.Equal(2, hit.playCount);
        Assert.True(Shown("Health1") && !Shown("Health2"));
        Engine.Hear("Minchia");
        Assert.False(Shown("Health0") || Shown("Health1"));
    }

    [Fact]
    public void MicLevel_HoldsPeakAboveDeadZoneAndClearsHalfSecondAfterQuiet()
    {
        var voice = Play.MainScene().GetComponent<VoiceRecognition>();
        // The held peak is the square of the level: 0.8 gives 0.64.
        Engine.microphoneLevel = 0.8f;
        Engine.Run(0.2f);
        Assert.Equal(0.64f, voice.maxReachedVolume, 3);
        Engine.microphoneLevel = 0;
        // The peak survives 0.45 s of quiet but is cleared by 0.55 s, so the hold lies between the
        // two.
        Engine.Run(0.45f);
        Assert.Equal(0.64f, voice.maxReachedVolume, 3);
        Engine.Run(0.1f);
        Assert.Equal(0f, voice.maxReachedVolume);
    }

    [Fact]
    public void Laser_ShorterChargeFiresAfterDelayAtItsLevelAndOutOfOrderPhraseDoesNotAdvance()
    {
        Play.MainScene();
        Engine.Hear("Ave Maria");
        // A single phrase charges a level-1 shot that shows up between 1.9 and 2.1 s later.
        Engine.Run(1.9f);
        Assert.False(Shown("Ray"));
        Engine.Run(0.2f);
        Assert.True(Shown("Level1") && !Shown("Level2"));

        // This call resets the engine, so the two halves of the test share no state.
        Play.MainScene();
        // Phrases that do not begin with the first one fire nothing.
        Engine.Hear("Piena di grazia");
        Engine.Hear("Il signore e con te");
        Assert.False(Shown("Ray") || Shown("Aura"));
        Engine.Hear("Ave Maria");
        Engine.Hear("Piena di grazia");
        Engine.Run(1.9f);
        Assert.False(Shown("Ray"));
        Engine.Run(0.2f);
        Assert.True(Shown("Level2") && !Shown("Level3"));
        // A finished laser starts the sequence over; a phrase out of order keeps the pending shot.
        Engine.Run(2);
        Engine.Hear("Il signore e con te");
        Assert.False(Shown("Ray") || Shown("Aura"));
        Engine.Hear("Ave Maria");
        Engine.Hear("Il signore e con te");
        Engine.Run(2.1f);
        Assert.True(Shown("Level1") && !Shown("Level2"));
    }

    [Fact]
    public void Shield_RecastAfterRefillRestartsFullLifeTime()
    {
        var health = Play.MainScene().GetComponent<PlayerHealth>();
        FillBar();
        Engine.Hear("Misericordia");
        Engine.Run(3);
        FillBar();
        Engine.Hear("Misericordia");
        // 5.5 s after the first cast the shield still stands, past the 5.1 s bound from the other
        // shield test, so the recast restarted its time; it falls within 5.1 s of the recast.
        Engine.Run(2.5f);
        Assert.True(health.shield);
        Engine.Run(2.6f);
        Assert.False(health.shield);
    }

    [Fact]
    public void MicLevel_IgnoresQuietSoundsRaisesPeakAndKeepsItWhileSoundReturns()
    {
        var voice = Play.MainScene().GetComponent<VoiceRecognition>();
        Engine.microphoneLevel = 0.3f;
        Engine.Run(0.2f);
        // 0.3 squared is 0.09, too quiet to count as a peak.
        Assert.Equal(0f, voice.maxReachedVolume);
        Engine.microphoneLevel = 0.8f;
        Engine.Run(0.1f);
        Engine.microphoneLevel = 0.9f;
        Engine.Run(0.1f);
        // Louder sound raises the peak: 0.9 gives 0.81.
        Assert.Equal(0.81f, voice.maxReachedVolume, 3);
        Engine.microphoneLevel = 0;
        Engine.Run(0.3f);
        Engine.microphoneLevel = 0.5f;
        // 0.5 squared is 0.25, too low to raise the peak, yet it keeps the peak from clearing even
        // though 0.3 s of quiet plus 1 s exceeds the half-second hold.
        Engine.Run(1);
        Assert.Equal(0.81f, voice.maxReachedVolume, 3);
    }
}
