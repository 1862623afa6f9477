/*
 * Builds a walkable graph from the level's cube hierarchy and finds shortest routes on it.
 * GenerateLevelVertices, run in Awake, collects the active traversable cubes under the Level
 * object into the shared static vertices list. Each ShortestPath call rebuilds an adjacency map
 * from those vertices, keeping only edges usable at the LevelRotator's current target yaw. It then
 * runs a unit-weight Dijkstra search over that map. All state is static, so every caller shares
 * one graph and one level object.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Graph : MonoBehaviour
{
    /// <summary>
    /// Either assigned from outside or found by the "Level" tag in GenerateLevelVertices; it must
    /// carry a LevelRotator before ShortestPath runs.
    /// </summary>
    [Header("Level to generate graph from")]
    public static GameObject levelGO;
    public static Cube      start;
    public static Cube      finish;

    [SerializeField] private static List<Cube> vertices;

    /// <summary>
    /// Rebuilt on every ShortestPath call: each cube maps to the neighbours reachable from it at
    /// the current rotation, each weighted DEFAULT_VALUE. A cube with no usable edge gets no key.
    /// </summary>
    private static Dictionary<Cube, Dictionary<Cube, int>> dictVertices;
    private const int DEFAULT_VALUE = 1;

    #region GetterSetter

    public static List<Cube> Vertices => vertices;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        GenerateLevelVertices();
    }
    #endregion

    #region Methods
    
    private static void GenerateTraversableVerticesDictionary()
    {
        dictVertices = new Dictionary<Cube, Dictionary<Cube, int>>();
        foreach (var cube in vertices)
        {
            foreach (var neighbour in cube.neighbourCubesList)
            {
                // costToNeigh is parallel to neighbourCubesList. An edge is kept only when its
                // cost is -1, usable at any rotation, or equals the level's target Y angle; for
                // example, a cost of 90 counts only while targetAngles.y is 90.
                if (cube.costToNeigh[cube.neighbourCubesList.IndexOf(neighbour)] != -1
                    && cube.costToNeigh[cube.neighbourCubesList.IndexOf(neighbour)] !=
                    levelGO.GetComponent<LevelRotator>().targetAngles.y)
                    continue;

                if (!dictVertices.ContainsKey(cube))
                    dictVertices[cube] = new Dictionary<Cube, int> {{neighbour, DEFAULT_VALUE}};
                else
                {
                    if (dictVertices[cube].ContainsKey(neighbour))
                    {
                        Debug.LogWarning("Key " + cube.name + " already contains value " + neighbour.name + ".");
                    }

                    else
                        dictVertices[cube].Add(neighbour, DEFAULT_VALUE);
                }
            }
        }
    }
    
    public static void PrintCubeList(List<Cube> cubes)
    {
        if (cubes == null)
        {
            Debug.LogWarning("null path");
            return;
        }
        string str = "Cube list : ";
        foreach (var cube in cubes)
        {
            str += cube.name + " => ";
        }

        str += "done";
        Debug.Log(str);
    }
    
    /// <summary>
    /// Returns the cubes to step on after start, ending with finish. It returns null when an input
    /// is missing, start equals finish, or there is no route. With edges A–B and B–C,
    /// ShortestPath(A, C) gives [B, C], and start itself is never included.
    /// </summary>
    public static List<Cube> ShortestPath(Cube start, Cube finish)
    {   
        GenerateTraversableVerticesDictionary();
        #region Check input
        if (start == null)
            return null;
        if (finish == null)
            return null;
        if (start == finish)
            return null;
        if (start.neighbourCubesList == null)
            return null;
        #endregion

        List<Cube> result = null;
        Dictionary<Cube, Cube> previous = new Dictionary<Cube, Cube>();
        Dictionary<Cube, int> distances = new Dictionary<Cube, int>();
        List<Cube> verticesList = new List<Cube>();

        // Only cubes with a key take part, so a neighbour with no usable edge of its own is
        // skipped at the distance check below.
        foreach (var cube in dictVertices)
        {
            if (cube.Key == start)
                distances[cube.Key] = 0;
            else
                distances[cube.Key] = int.MaxValue;
            verticesList.Add(cube.Key);
        }

        while (verticesList.Count != 0)
        {
            // Distances stay between 0 and int.MaxValue, so the subtraction can't overflow;
            // re-sorting each round puts the nearest unvisited cube first.
            verticesList.Sort((x, y) => distances[x] - distances[y]);

            var min = verticesList[0];
            verticesList.Remove(min);
            result = new List<Cube>();
            // Following previous back from finish stops at start, which has no predecessor, so the
            // list runs from finish to start until it is reversed below.
            if (min == finish)
            {
                while (previous.ContainsKey(min))
                {
                    result.Add(min);
                    min = previous[min];
                }

                break;
            }

            // Once the nearest remaining cube is unreachable, every other cube is too; stopping
            // here also keeps the addition below from overflowing.
            if (distances[min] == int.MaxValue)
                break;

            foreach (var neighbourCube in dictVertices[min])
            {
                if (!distances.ContainsKey(neighbourCube.Key)) continue;
                var newDistance = distances[min] + DEFAULT_VALUE;
                if (newDistance < distances[neighbourCube.Key])
                {
                    distances[neighbourCube.Key] = newDistance;
                    previous[neighbourCube.Key] = min;
                }
            }
        }
        
        // After any round that doesn't reach finish, result is a fresh empty list, so an empty
        // result means no route was found.
        if (result == null)
            return null;
        if (result.Count == 0)
            return null;

        result.Reverse();
        return result;
    }
    
    public static void ShowGraph()
    {
        if (vertices == null)
        {
            Debug.LogWarning("Vertices is null.");
            return;
        }

        foreach (var cube in vertices)
        {
            string str = cube.name + " => (";
            foreach (var neighbourCube in cube.neighbourCubesList)
            {
                if (neighbourCube == null)
                {
                    Debug.LogError(cube.name);
                    continue;
                }

                str += neighbourCube.name + " ,";
            }

            str += "done)";
            Debug.Log(str);
        }
    }

    public static void GenerateLevelVertices()
    {
        if (vertices != null)
            Debug.LogWarning("Refreshed Vertices.");

        vertices = new List<Cube>();

        if (!levelGO)
        {
            levelGO = GameObject.FindGameObjectWithTag("Level");

            if (!levelGO)
            {
                Debug.LogWarning("Level GameObject is null, can't generate vertices.");
                return;
            }
            
            Debug.LogWarning("Found Level GameObject by tag 'Level'.");
        }


        // Cubes may sit directly under the level or one step deeper inside grouping objects, and
        // deeper nesting isn't searched.
        for (var i = 0; i < levelGO.transform.childCount; i++)
        {
            var cube = levelGO.transform.GetChild(i).GetComponent<Cube>();
            if (cube == null) // means that the child is a GameObject that stores cubes objects
            {
                for (var j = 0; j < levelGO.transform.GetChild(i).childCount; j++)
                {
                    var child = levelGO.transform.GetChild(i).GetChild(j).GetComponent<Cube>();
                    if (child == null)
                        continue;

                    if (!child.gameObject.activeSelf)
                        continue;

                    if (!child.isTraversable)
                        continue;
                    
                    vertices.Add(child);
                }
            }

            else
            {
                if (!cube.gameObject.activeSelf)
                    continue;

                if (!cube.isTraversable)
                    continue;
                vertices.Add(cube);
            }
        }
        
    }

    #endregion
}
