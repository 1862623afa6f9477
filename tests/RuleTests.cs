/*
 * Edge cases behind the features, played on the level scene: graph edges and bad route ends,
 * limits on level turns, clicks filtered by layer and colour, where walks stop, station colour
 * bookkeeping, the Bridge group's busy state, and a play request past the end of the build list.
 * FeatureTests' helpers are imported statically, and statics and component fields are set directly
 * to reach states a click alone would not.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static FeatureTests;

/// <summary>
/// The rules the features rest on, related cases grouped, played on the example's level.
/// </summary>
public class RuleTests
{
    [Fact]
    public void GraphKeepsEdgesByCostAndRejectsBadEnds()
    {
        Program.Load(Scenes.Level);
        Cube a = CubeNamed("A"), b = CubeNamed("B"), c = CubeNamed("C"), blue = CubeNamed("Blue");

        // Before the level turns, C has no route to Blue; a route from a cube to itself, or to
        // null, is also null.
        Assert.Null(Graph.ShortestPath(c, blue));
        Assert.Null(Graph.ShortestPath(a, a));
        Assert.Null(Graph.ShortestPath(a, null));
        // A second A to B edge with cost -1 is reported as a duplicate key in the log, and a route
        // is still found.
        a.neighbourCubesList.Add(b);
        a.costToNeigh.Add(-1);
        Assert.Contains("Key A already contains value B.", Logs(() => Assert.NotNull(Graph.ShortestPath(a, b))));
        Program.Execute("key D");

        Assert.Equal(new[] {blue}, Graph.ShortestPath(c, blue));
    }

    [Fact]
    public void LevelStepsStayWithinRangeAndWaitForArrival()
    {
        Program.Load(Scenes.Level);
        var rotator = GameObject.FindGameObjectWithTag("Level").GetComponent<LevelRotator>();

        // Q at yaw 0 leaves the target at 0, so steps stay at or above 0.
        Program.Execute("key Q");
        Assert.Equal(0f, rotator.targetAngles.y);
        Program.Execute("key D");
        Program.Run(0.5f);
        // A D press while the level is still turning is ignored, so the yaw ends at 90, not 180.
        Program.Execute("key D");
        Program.Run(1f);
        Assert.Equal(90f, rotator.transform.eulerAngles.y, 0.001f);
        rotator.enableRotation = false;
        // With rotation disabled, D leaves the target unchanged.
        Program.Execute("key D");
        Assert.Equal(90f, rotator.targetAngles.y);
        rotator.enableRotation = true;
        // Three more presses go to 180 and 270, and the third stays at 270, the upper limit.
        for (var step = 0; step < 3; step++)
        {
            Program.Execute("key D");
            Program.Run(1.1f);
        }

        Assert.Equal(270f, rotator.transform.eulerAngles.y, 0.001f);
        Assert.Equal(270f, rotator.targetAngles.y);
    }

    [Fact]
    public void ClickGoesByLayerAndColour()
    {
        Program.Load(Scenes.Level);

        // On layer 0, T ignores the click.
        GameObject.Find("T").layer = 0;
        Program.Execute("click T");
        Assert.False(Running("Player0"));
        GameManager.color = "Orange";
        // With colour Orange, clicks move Player1 and leave Player0.
        Program.Execute("click M");
        Assert.Equal((false, true), (Running("Player0"), Running("Player1")));
        Program.Run(2f);
        // With no stations unchecked, one click moves both players.
        GameManager.stationsNumberUnchecked = 0;
        Program.Execute("click B");

        Assert.Equal((true, true), (Running("Player0"), Running("Player1")));
    }

    [Fact]
    public void WalkEndsWithoutRouteAtStationsAndOnTheFinalCube()
    {
        Program.Load(Scenes.Level);
        var motor = GameObject.Find("Player0").GetComponent<PlayerMotor>();

        // Blue has no route until the level turns, so the first click leaves the player standing.
        Program.Execute("click Blue");
        Assert.False(Running("Player0"));
        Program.Execute("key D");
        Program.Run(1.5f);
        Program.Execute("click Blue");
        Program.Run(3f);
        Assert.Equal("Blue", motor.currCube.name);
        // Player0 reaching the Blue station leaves both stations unchecked.
        Assert.Equal(2, GameManager.stationsNumberUnchecked);
        Program.Execute("click T");
        Program.Run(4f);
        Program.Execute("click F");
        Program.Run(3f);
        Assert.Equal("F", motor.currCube.name);
        Assert.True(Vector3.Distance(CubeNamed("F").transform.position + Vector3.up * 0.55f, motor.transform.position) <= 0.1f);
        // A click after reaching F leaves the player on F.
        Program.Execute("click G2");
        Program.Run(1f);

        Assert.Equal("F", motor.currCube.name);
    }

    [Fact]
    public void Player1StopsByTheOtherPlayerNearTheEndOfItsRoute()
    {
        Program.Load(Scenes.Level);
        var motor = GameObject.Find("Player1").GetComponent<PlayerMotor>();

        Program.Execute("click M");
        Program.Run(1f);
        GameManager.color = "Orange";
        Program.Execute("click T");
        Program.Run(2f);
        // Player1 stops on B, short of T, and stands 0.55 above it.
        Assert.Equal("B", motor.currCube.name);
        Assert.True(Vector3.Distance(CubeNamed("B").transform.position + Vector3.up * 0.55f, motor.transform.position) <= 0.1f);
        Program.Execute("click S");
        GameManager.stationsNumberUnchecked = 0;
        Program.Run(2f);

        Assert.Equal("M", motor.currCube.name);
    }

    [Fact]
    public void LastStationSetsBothAndParticlesGoOnlyToUncheckedStations()
    {
        Program.Load(Scenes.Level);

        Program.Execute("click Orange");
        Program.Run(1f);
        Program.Execute("key D");
        Program.Run(1.5f);
        Program.Execute("click Blue");
        Program.Run(2f);

        // Reaching the last unchecked station sets Both, and the only particle alive is the one
        // sent by the first station.
        Assert.Equal("Both", GameManager.color);
        Assert.Single(GameObject.FindGameObjectsWithTag("Particle"));
    }

    [Fact]
    public void GroupIsBusyWhileTurningAndAddsEachLinkOnce()
    {
        Program.Load(Scenes.Level);
        var rotate = GameObject.Find("Bridge").GetComponent<RotateCubes>();
        Cube turn = CubeNamed("T"), g1 = CubeNamed("G1");

        Program.Execute("click T");
        Program.Run(1.2f);
        // While the group is turning it refuses a new angle.
        Assert.False(rotate.SetNewAngle(0f));
        Program.Run(1f);
        Program.Execute("click M");
        Program.Run(1f);
        Program.Execute("click T");
        Program.Run(1f);

        // Turning T a second time doesn't add the T to G1 link again, and neighbours and costs
        // stay the same length.
        Assert.Equal(1, turn.neighbourCubesList.Count(c => c == g1));
        Assert.Equal(turn.neighbourCubesList.Count, turn.costToNeigh.Count);
        Assert.Equal(0, GameManager.animationsPlaying);
    }

    [Fact]
    public void PlayOnTheLastSceneLogsAnErrorAndLoadsNothing()
    {
        // The build list holds only the menu, so PlayGame asks for index 1, which is past its end.
        Program.Load(() => Scenes.Make("Menu").AddComponent<MyMainMenu>());
        var menu = GameObject.Find("Menu");

        var log = Logs(() => menu.GetComponent<MyMainMenu>().PlayGame());
        Program.Run(Program.FrameTime);

        Assert.Contains("Error: Scene with build index 1", log);
        // Nothing is queued, so Menu stays active and its object isn't destroyed.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(menu);
    }
}
