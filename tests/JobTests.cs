using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One short test a job of the game, through the example's scene, then the rules the jobs rest on.
/// Each starts from empty PlayerPrefs and a fresh start of the game.
/// </summary>
public class JobTests
{
    StringWriter log = new StringWriter();

    Gamecontrol game
    {
        get { return Gamecontrol.Instance; }
    }

    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        Restart();
    }

    /// <summary>
    /// As a new run of the game: its static state cleared, the scene loaded again.
    /// </summary>
    void Restart()
    {
        foreach (FieldInfo f in typeof(Gamecontrol).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral))
        {
            f.SetValue(null, null);
        }
        Time.timeScale = 1;
        Console.SetOut(log);
        Program.BuildScene();
    }

    [Fact]
    public void SceneStartShowsTheEndPanelAndSavedValues()
    {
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
}
