/*
 * Drives the game through Program.BuildScene and Program.Do, one typed line at a time, and checks
 * its panels, texts, saved PlayerPrefs and the log lines that the stubs write for sounds and
 * activity calls. Console output goes into one StringWriter per test, and Count and Contains
 * search that text. Each test starts from an emptied PlayerPrefs file and a Restart, which clears
 * the writable static fields of the assembly that holds Gamecontrol, so BuildScene makes new
 * singletons. A test that needs saved values sets them and then restarts again. The tests run one
 * at a time because they share those statics, Time, the console and files in the working folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One short test a job of the game, through the example's scene, then the rules the jobs rest on.
/// Each starts from empty PlayerPrefs and a fresh start of the game.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Collects all console output from the first Restart on. A later Restart in the same test
    /// keeps writing into it, so counts span both runs.
    /// </summary>
    StringWriter log = new StringWriter();

    /// <summary>
    /// Read afresh on each use, so after a Restart it is the new scene's Gamecontrol.
    /// </summary>
    Gamecontrol game
    {
        get { return Gamecontrol.Instance; }
    }

    public JobTests()
    {
        // DeleteAll also writes the emptied file, so values saved by an earlier test are gone
        // before the scene reads them.
        PlayerPrefs.DeleteAll();
        Restart();
    }

    /// <summary>
    /// As a new run of the game: its static state cleared, the scene loaded again.
    /// </summary>
    void Restart()
    {
        // Const and readonly fields are skipped because reflection refuses to set them. Every
        // other static field is set to null, which gives the default for a value type, so
        // BuildScene makes each singleton anew.
        foreach (FieldInfo f in typeof(Gamecontrol).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral))
        {
            f.SetValue(null, null);
        }
        // A test that ends paused would otherwise leave every later Step with a deltaTime of 0.
        Time.timeScale = 1;
        Console.SetOut(log);
        Program.BuildScene();
    }

    void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Do(line);
        }
    }

    int Count(string text)
    {
        // Split gives one more piece than there are matches: "a X b X" split on "X" gives three
        // pieces, so the count is 2.
        return log.ToString().Split(text).Length - 1;
    }

    BirdControl[] Birds()
    {
        return Object.FindObjectsOfType<BirdControl>();
    }

    GameObject Spawned(PoolType type)
    {
        // Single throws unless exactly one live effect of that type exists, so the tests that use
        // it bring out just one.
        return Object.FindObjectsOfType<AutoHidePool>().Single(h => h._type == type).gameObject;
    }

    [Fact]
    public void SceneStartShowsTheEndPanelAndSavedValues()
    {
        // These are saved first and then restarted, so the scene start reads them.
        PlayerPrefs.SetInt(KeySave.HighScore, 7);
        PlayerPrefs.SetInt(KeySave.numKill, 30);
        Restart();
        Assert.True(game.PanelEndGame.activeSelf);
        Assert.False(game.PanelHighScore.activeSelf);
        Assert.False(game.PanelNote.activeSelf);
        Assert.Equal("最佳:7", game.txtHighScore.text);
        Assert.Equal("消灭:30", game.txtKill.text);
        Assert.True(SoundControl.Instance.AudMusic.isPlaying);
        Assert.NotNull(AndroidUnity.s_jo);
    }

    [Fact]
    public void PlayResetsTheScoreAndSpawnsBirdsAtTheLeft()
    {
        // One 0.02 s step is enough for the first bird to appear.
        Do("play", "wait 0.02");
        Assert.False(game.PanelEndGame.activeSelf);
        Assert.Contains("PlayOneShot Aud_Click", log.ToString());
        Vector3 start = Birds().Single().transform.position;
        Assert.Equal(-5, start.x);
        Assert.InRange(start.y, -1.8f, 1.8f);
        Do("wait 1");
        Assert.InRange(Birds().Length, 3, 4);
        // A kill made before the new round does not carry over: play sets the score back to "0".
        Do("hit", "play");
        Assert.Equal("0", game.txtScore.text);
    }

    [Fact]
    public void TapSwingsUntilTheClipEnds()
    {
        // Called without the clip's end event, so the state stays at 1 until the AttackDone
        // message below.
        game.OnPointerDown(new PointerEventData());
        Assert.Equal(1, game.Anim.GetInteger("StatusAnim"));
        Assert.Contains("PlayOneShot Aud_Click", log.ToString());
        game.gameObject.SendMessage("AttackDone");
        Assert.Equal(0, game.Anim.GetInteger("StatusAnim"));
    }

    [Fact]
    public void HitReturnsTheBirdThrowsABoneAndScores()
    {
        Do("play", "wait 0.02");
        BirdControl bird = Birds().Single();
        Vector3 at = bird.transform.position;
        Do("hit");
        // The hit bird goes back to its pool switched off, not destroyed.
        Assert.False(bird.gameObject.activeSelf);
        Assert.Equal(at, Spawned(PoolType.EfDie).transform.position);
        GameObject bone = Spawned(PoolType.Bone);
        Assert.Equal(game.PosBone.position, bone.transform.position);
        Assert.InRange(bone.transform.eulerAngles.z, 100, 199);
        Assert.InRange(bone.GetComponent<Rigidbody2D>().velocity.x, 2, 4);
        Assert.InRange(bone.GetComponent<Rigidbody2D>().velocity.y, 2, 4);
        Assert.Equal(game.PosBone.position, Spawned(PoolType.efBloodBone).transform.position);
        Assert.Equal("1", game.txtScore.text);
        Assert.Equal("消灭:1", game.txtKill.text);
        Assert.Equal(1, PlayerPrefs.GetInt(KeySave.numKill));
        Assert.Contains("PlayOneShot Aud_Hit", log.ToString());
    }

    [Fact]
    public void EveryFiftiethKillPausesWithAnAdUntilClosed()
    {
        // 48 saved kills: the first hit makes 49 and shows nothing, and the second makes 50 and
        // shows the good panel with one native ad load. The 1.1 s wait lets more than one bird fly
        // before the hits.
        PlayerPrefs.SetInt(KeySave.numKill, 48);
        Restart();
        Do("play", "wait 1.1", "hit");
        Assert.False(game.good.activeSelf);
        Do("hit");
        Assert.True(game.good.activeSelf);
        Assert.Equal(1, Count("activity.loadNative()"));
        Vector3 at = Birds()[0].transform.position;
        // While the panel is up the bird does not move over a whole second, and closing it brings
        // timeScale back to 1.
        Do("wait 1");
        Assert.Equal(at, Birds()[0].transform.position);
        Do("good");
        Assert.False(game.good.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MissEndsTheRoundWithARecordThenTheEndPanel()
    {
        // A score of 1 beats the empty saved best of 0, so it is saved as the high score and the
        // record panel shows.
        Do("play", "wait 0.6", "hit", "miss");
        Assert.Equal(1, PlayerPrefs.GetInt(KeySave.HighScore));
        Assert.Equal("最佳:1", game.txtHighScore.text);
        Assert.True(game.record.activeSelf);
        Assert.True(game.PanelNote.activeSelf);
        Assert.Equal(2, Count("activity.loadNative()"));
        Assert.Contains("PlayOneShot Aud_Miss", log.ToString());
        // The end panel comes back between 1.9 s and 2.1 s after the miss.
        Do("wait 1.9");
        Assert.False(game.PanelEndGame.activeSelf);
        Do("wait 0.2");
        Assert.True(game.PanelEndGame.activeSelf);
        Assert.False(game.PanelNote.activeSelf);
        Do("record");
        Assert.False(game.record.activeSelf);
    }

    [Fact]
    public void RoundRulesNoPointsOutsideARoundEndOnceNoRecordOnATie()
    {
        PlayerPrefs.SetInt(KeySave.HighScore, 1);
        Restart();
        // With a saved best of 1, the first miss ends the round at a score of 1. The second miss
        // and the later hit fall outside a round, so score, kills and the miss sound stay at one,
        // and the tie shows no record panel.
        Do("play", "wait 1", "hit", "miss", "miss", "hit");
        Assert.Equal("1", game.txtScore.text);
        Assert.Equal(1, PlayerPrefs.GetInt(KeySave.numKill));
        Assert.Equal(1, Count("PlayOneShot Aud_Miss"));
        Assert.False(game.record.activeSelf);
    }

    [Fact]
    public void HighScorePanelOpensWithAnAdAndCloses()
    {
        Do("scores");
        Assert.True(game.PanelHighScore.activeSelf);
        Assert.Contains("activity.loadNative()", log.ToString());
        Do("close");
        Assert.False(game.PanelHighScore.activeSelf);
        // Opening and closing each play the click.
        Assert.Equal(2, Count("PlayOneShot Aud_Click"));
    }

    [Fact]
    public void BirdsRerollTheirLookAndFlyRight()
    {
        // The bird is spawned straight from the pool, with no round started.
        GameObject bird = PoolSpawn.Instance.Spawn(PoolType.Bird);
        Assert.InRange(bird.GetComponent<Animator>().GetInteger("StatusAnim"), 0, 8);
        Assert.InRange(bird.GetComponent<SpriteRenderer>().sortingOrder, 1, 99);
        Do("wait 0.1");
        Assert.InRange(bird.transform.position.x, 0.1f, 0.3f);
    }

    [Fact]
    public void FlightFlapsOnlyBelowTheTopTiltIsClampedAndJumpsNearTheBottom()
    {
        BirdControl bird = PoolSpawn.Instance.Spawn(PoolType.Bird).GetComponent<BirdControl>();
        // A pool round trip switches the bird off and on again, so what it does on being spawned
        // runs anew. At a height of 2 it gets no upward push; at 0 it gets one between 3.6 and
        // 4.4.
        bird.transform.position = new Vector3(0, 2);
        bird.Rig.velocity = Vector2.zero;
        PoolSpawn.Instance.DeSpawn(PoolType.Bird, bird.gameObject);
        PoolSpawn.Instance.Spawn(PoolType.Bird);
        Assert.Equal(0, bird.Rig.velocity.y);
        bird.transform.position = new Vector3(0, 0);
        PoolSpawn.Instance.DeSpawn(PoolType.Bird, bird.gameObject);
        PoolSpawn.Instance.Spawn(PoolType.Bird);
        Assert.InRange(bird.Rig.velocity.y, 3.6f, 4.4f);

        bird.Rig.velocity = new Vector2(0, 5);
        Do("wait 0.02");
        // Physics runs before Update, so 5 becomes 5 − 9.81 × 0.02 ≈ 4.80, and 4.80 × 20 = 96 is
        // clamped to 45. With 1 the velocity becomes ≈ 0.80 and the tilt ≈ 16.1, inside the clamp,
        // so it follows the velocity times 20.
        Assert.Equal(45, bird.transform.eulerAngles.z);
        bird.Rig.velocity = new Vector2(0, -5);
        Do("wait 0.02");
        Assert.Equal(-45, bird.transform.eulerAngles.z);
        bird.Rig.velocity = new Vector2(0, 1);
        Do("wait 0.02");
        Assert.Equal(bird.Rig.velocity.y * 20, bird.transform.eulerAngles.z, 3);

        // Near the bottom the bird jumps: its upward speed lands between 2.3 and 3 after one step,
        // and 0.1 s of gravity then takes about 0.98 off it, bringing it below 2.
        bird.transform.position = new Vector3(0, -3);
        Do("wait 0.02");
        Assert.InRange(bird.Rig.velocity.y, 2.3f, 3);
        Do("wait 0.1");
        Assert.True(bird.Rig.velocity.y < 2);
    }

    [Fact]
    public void PoolReusesInactiveObjectsAndGrowsOnlyWhenAllAreActive()
    {
        GameObject first = PoolSpawn.Instance.Spawn(PoolType.Bone);
        GameObject second = PoolSpawn.Instance.Spawn(PoolType.Bone);
        Assert.NotSame(first, second);
        Assert.Equal("ParentPool", first.transform.parent.gameObject.name);
        PoolSpawn.Instance.DeSpawn(PoolType.Bone, first);
        Assert.False(first.activeSelf);
        Assert.Same(first, PoolSpawn.Instance.Spawn(PoolType.Bone));
        // A value with no pool throws an Exception carrying this message.
        Assert.Equal("Pool not exist!", Assert.Throws<Exception>(() => PoolSpawn.Instance.Spawn((PoolType)9)).Message);
        game.Spawn(PoolType.EfDie, new Vector3(1, 2));
        GameObject effect = Spawned(PoolType.EfDie);
        Assert.Equal(new Vector3(1, 2), effect.transform.position);
        effect.GetComponent<AutoHidePool>().DeSpawn(PoolType.EfDie);
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void EffectsGoBackToTheirPoolAfterTheirTime()
    {
        GameObject effect = PoolSpawn.Instance.Spawn(PoolType.efBloodBone);
        // The effect's time of 1 comes from BuildScene: it is still out at 0.9 s and back in its
        // pool by 1.1 s.
        Do("wait 0.9");
        Assert.True(effect.activeSelf);
        Do("wait 0.2");
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void BackgroundScrollsWithTime()
    {
        Do("wait 1");
        Vector2 offset = Object.FindObjectsOfType<MeshRenderer>()[0].material.GetTextureOffset("_MainTex");
        // The offset's x follows time at 0.1 a second, so after 1 s it is 0.1.
        Assert.Equal(Time.time * 0.1f, offset.x, 5);
    }

    [Fact]
    public void SnapSavesAShotEveryHalfSecond()
    {
        Directory.Delete("ScreenshotFolder", true);
        Restart();
        // Shots are taken only while snap is on. At one per half second, 1.1 s gives two, and the
        // last second, with snap off, adds none.
        Do("snap", "wait 1.1", "snap", "wait 1");
        string[] shots = Directory.GetFiles("ScreenshotFolder");
        Assert.Equal(2, shots.Length);
        // Each file name ends in four digits followed by " shot.png".
        Assert.Matches(@"/\d{4} shot\.png$", shots[0]);
    }

    [Fact]
    public void EffectsGetARandomUniformSize()
    {
        Vector3 scale = PoolSpawn.Instance.Spawn(PoolType.EfDie).transform.localScale;
        // One random factor between 0.6 and 1 is used for all three axes.
        Assert.InRange(scale.x, 0.6f, 1);
        Assert.Equal(scale.x, scale.y);
        Assert.Equal(scale.x, scale.z);
    }

    [Fact]
    public void SpinnerTurnsAHundredDegreesASecond()
    {
        GameObject effect = PoolSpawn.Instance.Spawn(PoolType.EfDie);
        Do("wait 0.5");
        // 0.5 s at 100 degrees a second gives 50.
        Assert.Equal(50, effect.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void SoundSettingsSwitchSaveAndAreReadAtStart()
    {
        // With sound and music switched off, the tap plays no click and the music stops. The
        // settings are saved, so after the restart they are read back still off, and switching
        // both again brings them back.
        Do("sound", "music", "tap");
        Assert.Equal(0, Count("PlayOneShot"));
        Assert.False(SoundControl.Instance.AudMusic.isPlaying);
        Restart();
        Assert.Equal(1, SoundControl.Instance.isSound);
        Assert.False(SoundControl.Instance.AudMusic.isPlaying);
        Do("sound", "music", "tap");
        Assert.True(SoundControl.Instance.AudMusic.isPlaying);
        // The log spans the restart, whose first part held no one-shots, so this single click
        // comes from the tap after switching sound back on.
        Assert.Equal(1, Count("PlayOneShot Aud_Click"));
    }

    [Fact]
    public void AdBridgeReachesTheActivityAndOnlyOneLivesOn()
    {
        AndroidUnity bridge = AndroidUnity.Instance;
        int bridges = Object.FindObjectsOfType<AndroidUnity>().Length;
        Do("banner", "nobanner", "video");
        Assert.Contains("activity.TableScreenAdBanner()", log.ToString());
        Assert.Contains("activity.HideBanner()", log.ToString());
        Assert.Contains("activity.VideoAd()", log.ToString());
        Assert.Contains("video callback", log.ToString());
        // A second scene load keeps the first bridge as Instance and leaves the number of live
        // bridges unchanged.
        Program.BuildScene();
        Assert.Same(bridge, AndroidUnity.Instance);
        Assert.Equal(bridges, Object.FindObjectsOfType<AndroidUnity>().Length);
    }
}
