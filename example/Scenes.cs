/*
 * Builds the two scenes in code, the menu with its loading screen and the level. The level's cubes
 * are placed as children of a level root, or of a bridge group under it, and are linked into a
 * graph. The scene also gets two stations, the game manager, the input script and two players. The
 * Builders region is shared by both scenes: Make creates and places objects, MakeCube adds layer
 * and collider, Link joins two cubes both ways, and MakeStation and MakePlayer fill in those
 * scripts' fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes of the build list, built in code as the engine would load them. The README draws
/// the level.
/// </summary>
public static class Scenes
{
    #region Scenes

    /// <summary>Scene 0: the main menu and the loading screen.</summary>
    public static void Menu()
    {
        Make("Menu").AddComponent<MainMenu>();
        var loader = Make("Loader").AddComponent<LevelLoader>();
        loader.LoadingScreen = Make("LoadingScreen");
        loader.Slider = Make("Slider", loader.LoadingScreen.transform).AddComponent<Slider>();
        loader.ProgressText = Make("ProgressText", loader.LoadingScreen.transform).AddComponent<Text>();
        // Hidden only after its slider and text are added, so they exist from the start but stay
        // out of view until the loader shows the screen.
        loader.LoadingScreen.SetActive(false);
    }

    /// <summary>Scene 1: the level, its cubes, two players and two stations.</summary>
    public static void Level()
    {
        var cameraObject = Make("Main Camera", null, new Vector3(0f, 20f, 0f));
        cameraObject.tag = "MainCamera";
        // Turned 90° about X, the camera looks straight down from 20 units up. Screen x then
        // follows world x and screen y follows world z.
        cameraObject.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        cameraObject.AddComponent<Camera>();

        var level = Make("Level");
        level.tag = "Level";
        level.AddComponent<LevelRotator>().smooth = 90f;

        // Three rows at y 0: z 0 holds A, B and Orange at x 0 to 2; z 1 holds M and T at x 1 and
        // 2; z 2 holds S, C and Blue at x 0 to 2. The positions are local to Level, so they move
        // when the level turns.
        Cube a = MakeCube("A", 0, 0, 0, level), b = MakeCube("B", 1, 0, 0, level), orange = MakeCube("Orange", 2, 0, 0, level);
        Cube m = MakeCube("M", 1, 0, 1, level), turn = MakeCube("T", 2, 0, 1, level);
        Cube s = MakeCube("S", 0, 0, 2, level), c = MakeCube("C", 1, 0, 2, level), blue = MakeCube("Blue", 2, 0, 2, level);
        // The bridge group sits at (4, 0, 1), so its cubes G1 and G2 end up at (4, 0, 0) and (4,
        // 0, 1) within the level. F stands one unit higher at (5, 1, 1).
        var bridge = Make("Bridge", level.transform, new Vector3(4f, 0f, 1f));
        Cube g1 = MakeCube("G1", 0, 0, -1, bridge), g2 = MakeCube("G2", 0, 0, 0, bridge);
        var final = MakeCube("F", 5, 1, 1, level);
        final.gameObject.tag = "Final";
        // Every link gets cost -1 except C–Blue, which gets 90. T has no link to G1 here; that
        // pair is held only in the bridge's RotateCubes lists.
        Link(a, b); Link(b, orange); Link(b, m); Link(m, turn); Link(m, c); Link(s, c); Link(c, blue, 90);
        Link(g1, g2); Link(g2, final);

        var rotate = bridge.AddComponent<RotateCubes>();
        rotate.y = true;
        rotate.speed = 2f;
        // All six lists are assigned, and the second set is left empty rather than null. Index 0
        // pairs T with G1 and the value -1.
        rotate.from0 = new List<Cube> {turn};
        rotate.to0 = new List<Cube> {g1};
        rotate.value0 = new List<int> {-1};
        rotate.from1 = new List<Cube>();
        rotate.to1 = new List<Cube>();
        rotate.value1 = new List<int>();
        turn.gameObject.AddComponent<Animator>();
        var turnRotation = turn.gameObject.AddComponent<TurnRotation>();
        turnRotation.rotate = rotate;
        turnRotation.valuesSeq = new List<float> {90f};

        MakeStation(orange, "Orange");
        MakeStation(blue, "Blue");

        Make("Graph").AddComponent<Graph>();
        var prefabs = Make("Prefabs");
        // Inactive, so the Particle template beneath it gets no Awake, Start or Update and the tag
        // search skips it; GameManager holds it as particleStation.
        prefabs.SetActive(false);
        var particle = Make("Particle", prefabs.transform);
        particle.tag = "Particle";
        particle.AddComponent<EffectSettings>();
        var manager = Make("GameManager");
        manager.tag = "GameManager";
        var gameManager = manager.AddComponent<GameManager>();
        gameManager.checkedMaterial = new Material {name = "Checked"};
        gameManager.particleStation = particle;
        // GameManager's Update takes each frame's time off this and stops at 0, so 120 s lasts
        // 7200 frames at 60 a second.
        gameManager.timeRemaining = 120f;

        var input = Make("Input").AddComponent<PlayerInput>();
        // particleSelected is non-public, so it is set by reflection. If the field is renamed,
        // GetField gives null and building the scene fails here.
        typeof(PlayerInput).GetField("particleSelected", System.Reflection.BindingFlags.Instance |
                                                         System.Reflection.BindingFlags.NonPublic)
            .SetValue(input, Make("Selected"));
        // Player0 starts on A with speed 3, Player1 on S with speed 2. GameManager's Awake
        // collects objects tagged Player, so both must exist by the time it wakes.
        MakePlayer("Player0", 0, 3f, a);
        MakePlayer("Player1", 1, 2f, s);
        Make("Test").AddComponent<TEST>();
    }

    #endregion

    #region Builders

    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // With false the local values stay as given, so localPosition is then relative to the
        // parent, or to the scene root when the parent is null.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A cube on the "Traversable" layer with a collider, as a child of the level or a group.</summary>
    public static Cube MakeCube(string name, float x, float y, float z, GameObject parent)
    {
        var go = Make(name, parent.transform, new Vector3(x, y, z));
        // NameToLayer gives -1 unless Program.Load has registered "Traversable". The collider is
        // what a click's ray hits.
        go.layer = LayerMask.NameToLayer("Traversable");
        go.AddComponent<BoxCollider>();
        return go.AddComponent<Cube>();
    }

    /// <summary>Links two cubes both ways with the same cost.</summary>
    public static void Link(Cube first, Cube second, int cost = -1)
    {
        // The neighbour and cost lists grow together, so a neighbour's cost sits at the same
        // index. Linking the same pair twice adds it twice.
        first.neighbourCubesList.Add(second);
        first.costToNeigh.Add(cost);
        second.neighbourCubesList.Add(first);
        second.costToNeigh.Add(cost);
    }

    public static void MakeStation(Cube cube, string color)
    {
        var station = cube.gameObject.AddComponent<StationScript>();
        station.color = color;
        // The light is a child of the station's cube, and its material is named after the colour.
        station.actualCheckable = Make(color + "Light", cube.transform);
        station.actualCheckable.AddComponent<MeshRenderer>().material = new Material {name = color};
    }

    public static void MakePlayer(string name, int id, float speed, Cube start)
    {
        var go = Make(name);
        go.tag = "Player";
        var motor = go.AddComponent<PlayerMotor>();
        motor.myId = id;
        motor.speed = speed;
        motor.height = 1f;
        motor.currCube = start;
        motor.audio = go.AddComponent<AudioSource>();
        go.AddComponent<Animator>();
    }

    #endregion
}
