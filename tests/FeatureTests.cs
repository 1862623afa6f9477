/*
 * Each test loads the example's scenes with Program.Load, drives them with the same text commands
 * the start reads through Program.Execute, advances simulated time with Program.Run, and then
 * checks objects found by name or tag. The helpers find a cube by name, read a player's Running
 * animator flag, and capture whatever is written to Console during an action so log lines can be
 * asserted. Tests share static state such as the build list, Console and GameManager's statics, so
 * parallel runs are turned off for the assembly and every test first loads its scene afresh.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a feature, played on the example's scenes through its commands, as the start runs them.
/// </summary>
public class FeatureTests
{
    #region Helpers

    /// <summary>
    /// The result of Find is dereferenced directly, so a missing name fails the test with an
    /// exception.
    /// </summary>
    public static Cube CubeNamed(string name) => GameObject.Find(name).GetComponent<Cube>();

    public static bool Running(string player) => GameObject.Find(player).GetComponent<Animator>().GetBool("Running");

    public static string Logs(Action action)
    {
        // The current writer is kept so it is put back even if the action throws; otherwise later
        // tests would keep writing into this buffer.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        // Only text written while the action ran is returned, such as Graph's printed route or the
        // menu's log lines.
        return log.ToString();
    }

    #endregion

    [Fact]
    public void GraphFindsTheRouteAmongTheLevelsCubes()
    {
        Program.Load(Scenes.Level);

        Assert.Equal(11, Graph.Vertices.Count);
        // The printed route leaves out the start cube A and ends with done.
        Assert.Contains("Cube list : B => M => T => done",
            Logs(() => Graph.PrintCubeList(Graph.ShortestPath(CubeNamed("A"), CubeNamed("T")))));
        Assert.Contains("A => (B ,done)", Logs(Graph.ShowGraph));
    }

    [Fact]
    public void LevelTurnsNinetyDegreesOnD()
    {
        Program.Load(Scenes.Level);
        var level = GameObject.FindGameObjectWithTag("Level");

        // One D press turns the level 90 degrees over about a second: at 0.5 s the yaw lies
        // between 40 and 50, and by 1.5 s it has settled on 90.
        Program.Execute("key D");
        Program.Run(0.5f);
        Assert.InRange(level.transform.eulerAngles.y, 40f, 50f);
        Program.Run(1f);
        Assert.Equal(90f, level.transform.eulerAngles.y, 0.001f);
        Program.Execute("key D");
        Program.Run(1.1f);
        Assert.Equal(180f, level.transform.eulerAngles.y, 0.001f);
    }

    [Fact]
    public void ClickSendsTheCubeToTheBluePlayer()
    {
        Program.Load(Scenes.Level);
        // The Selected marker starts under Player0, so a plain click steers that player.
        Assert.Equal(GameObject.Find("Player0").transform, GameObject.Find("Selected").transform.parent);

        Program.Execute("click T");

        Assert.True(Running("Player0"));
        Assert.False(Running("Player1"));
    }

    [Fact]
    public void PlayerWalksTheRouteCubeByCube()
    {
        Program.Load(Scenes.Level);
        var player = GameObject.Find("Player0");
        var rotator = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelRotator>();

        Program.Execute("click T");
        // Level rotation is off while a player walks and comes back on once it arrives.
        Assert.False(rotator.enableRotation);
        Program.Run(0.5f);
        Assert.Equal("B", player.GetComponent<PlayerMotor>().currCube.name);
        Program.Run(1f);

        Assert.Equal("T", player.GetComponent<PlayerMotor>().currCube.name);
        Assert.Equal(CubeNamed("T").transform, player.transform.parent);
        // Arrival puts the player about 0.55 above the cube and parents it to that cube.
        Assert.True(Vector3.Distance(new Vector3(2f, 0.55f, 1f), player.transform.position) <= 0.1f);
        Assert.False(Running("Player0"));
        Assert.True(rotator.enableRotation);
    }

    [Fact]
    public void StationIsCheckedByTheOtherColour()
    {
        Program.Load(Scenes.Level);
        var manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        var time = manager.timeRemaining;

        Program.Execute("click Orange");
        // One second after clicking the Orange station, one station is left unchecked, and the
        // remaining time has grown by between 8.9 and 10 seconds.
        Program.Run(1f);

        Assert.Equal(1, GameManager.stationsNumberUnchecked);
        Assert.Equal("Orange", GameManager.color);
        Assert.Equal("Checked", GameObject.Find("OrangeLight").GetComponent<MeshRenderer>().material.name);
        Assert.InRange(manager.timeRemaining, time + 8.9f, time + 10f);
        Assert.True(GameObject.Find("Player0").GetComponent<AudioSource>().isPlaying);
        var particle = GameObject.FindGameObjectsWithTag("Particle").Single();
        // The single particle aims three units above the Blue cube, the station not yet checked,
        // and it is gone seven seconds later.
        Assert.Equal(CubeNamed("Blue").transform.position + Vector3.up * 3f,
            particle.GetComponent<EffectSettings>().Target.transform.position);
        Program.Run(7f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Particle"));
    }

    [Fact]
    public void TurnCubeTurnsTheGroupAndOpensItsLink()
    {
        Program.Load(Scenes.Level);
        // T and F start unlinked; walking to T turns the Bridge group, which adds the route
        // through G1 and G2.
        Assert.Null(Graph.ShortestPath(CubeNamed("T"), CubeNamed("F")));

        Program.Execute("click T");
        Program.Run(1.5f);
        Assert.True(GameObject.Find("T").GetComponent<Animator>().GetBool("ON"));
        Assert.Equal(1, GameManager.animationsPlaying);
        Program.Run(1f);

        Assert.Equal(90f, GameObject.Find("Bridge").transform.localEulerAngles.y, 0.5f);
        Assert.Equal(0, GameManager.animationsPlaying);
        Assert.Equal(new[] {"G1", "G2", "F"}, Graph.ShortestPath(CubeNamed("T"), CubeNamed("F")).Select(c => c.name));
        Program.Load(Scenes.Level);
        // With y cleared, the same turn happens about the x axis instead.
        GameObject.Find("Bridge").GetComponent<RotateCubes>().y = false;
        Program.Execute("click T");
        Program.Run(2.5f);

        Assert.Equal(90f, GameObject.Find("Bridge").transform.localEulerAngles.x, 0.5f);
        Assert.Equal(0, GameManager.animationsPlaying);
    }

    [Fact]
    public void LoaderShowsProgressUntilTheLevelIsLoaded()
    {
        Program.Load(Scenes.Menu, Scenes.Level);
        var loader = GameObject.Find("Loader").GetComponent<LevelLoader>();

        // Menu is build index 0 and Level is 1. The async load climbs 0.3, 0.6, 0.9 over three
        // frames and is queued on the fourth, so Menu is still active while progress 0.9 already
        // reads as a full bar and 100%.
        Program.Execute("load 1");
        Assert.True(loader.LoadingScreen.activeSelf);
        Program.Run(4 * Program.FrameTime);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1f, loader.Slider.value);
        Assert.Equal("100%", loader.ProgressText.text);
        // The queued load applies at the start of the next frame.
        Program.Run(Program.FrameTime);

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("Level"));
    }

    [Fact]
    public void MenuPlaysTheNextSceneAndQuits()
    {
        Program.Load(Scenes.Menu, Scenes.Level);
        var quits = 0;
        Action quit = () => quits++;
        // The handler is removed afterwards so that later quits don't count here.
        Application.quitting += quit;

        Assert.Contains("Works", Logs(() => Program.Execute("play")));
        Program.Run(Program.FrameTime);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Menu is reloaded on its own because play has just left it.
        Program.Load(Scenes.Menu);
        Assert.Contains("QUIT", Logs(() => Program.Execute("quit")));
        Application.quitting -= quit;

        Assert.Equal(1, quits);
    }

    [Fact]
    public void TestObjectMovesWhileAKeyIsHeld()
    {
        Program.Load(Scenes.Level);

        Program.Execute("key X");
        Program.Run(Program.FrameTime);

        // One frame with X held moves the Test object to this exact position.
        Assert.Equal(new Vector3(-1.77f, 1.77f, -1.77f), GameObject.Find("Test").transform.position);
    }
}
