/*
 * Moves one player cube by cube along paths from Graph, driven by clicks that PlayerInput stores
 * in the slot given by myId. Each frame, GetPath turns a pending click into a path,
 * TraverseExistingPath walks it one cube at a time, and HandleAnimations shows running while index
 * isn't -1. Arriving on a cube updates currCube and parenting, checks stations, triggers
 * TurnRotation and applies the two-player stopping rules. Level rotation is locked while a path is
 * walked and unlocked when it ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMotor : MonoBehaviour
{
    #region Attributes

    public AudioSource audio;

    /// <summary>
    /// Index of this player's slot in PlayerInput.touchedGOList; the station rule below ties 0 to
    /// Orange stations and 1 to Blue ones.
    /// </summary>
    public int myId;
    
    /// <summary>
    /// Counts Awake calls across all instances.
    /// </summary>
    public static int id = 0;

    [SerializeField] 
    [Range(1, 7)] 
    public float speed;

    public float height;
    
    [SerializeField] 
    private float minDist = 0.1f;
    
    private float heightPadding = 0.05f;

    public Cube currCube;

    private Animator anim;
    
    [SerializeField] 
    private List<Cube> path;

    [SerializeField] 
    private int index;

    private Vector3 destination;
    
    private GameObject levelGO;

    private bool filteredPathByCube;

    private bool settedDestination;

    private bool blockMovement;

    public bool debug;

    private Cube previousCurrCube;

    /// <summary>
    /// Height difference, in world units, above which a step to the next cube is treated as a climb
    /// or a drop.
    /// </summary>
    private float delayTranslateY = 0.3f;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        id++;
    }

    /// <summary>
    /// Needs Graph to have set levelGO already, and the slot added here is where PlayerInput writes
    /// this player's clicks.
    /// </summary>
    void Start()
    {
        PlayerInput.touchedGOList.Add(null);

        levelGO = Graph.levelGO;
        ResetPath();
        InitPlayerTransform();
        InitPlayerComponents();

        audio.loop = false;
    }

    void Update()
    {
        GetPath();
        TraverseExistingPath();
        HandleAnimations();
        

    }

    private void HandleAnimations()
    {
        if (!anim) return;

        if (anim.GetBool("Running") != (index != -1))
            anim.SetBool("Running", index != -1);
    }

    private void InitPlayerComponents()
    {
        anim = GetComponent<Animator>();

        if (!anim)
            Debug.LogWarning("No animator detected in Player.");
    }

    private void InitPlayerTransform()
    {
        if (currCube == null)
        {
            Debug.LogWarning("Current GameObject (CurrGO) is not setted");
            return;
        }

        var pos = currCube.transform.position;

        transform.SetParent(currCube.transform);
        
        // Players stand on the cube's top, half their height plus a small padding above its centre
        // along its up axis; every destination below uses the same offset.
        transform.position = pos + currCube.transform.up * (height * 0.5f + heightPadding);
        
        transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));

        previousCurrCube = currCube;
    }

    private void MoveAndLook(Vector3 pos, Quaternion rot, bool instantly)
    {
        transform.position = instantly ? pos : Vector3.MoveTowards(transform.position, pos, Time.deltaTime * speed);

        transform.LookAt(pos);
        
        
        // After facing the target, only the yaw relative to the level's yaw is kept as a local
        // rotation, because the player is parented to a cube inside the rotating level.
        transform.localRotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y
                                                     - levelGO.transform.rotation.eulerAngles.y, 0f);
    }

    #endregion

    #region Methods

    /// <summary>
    /// A click that arrives while a path is being walked is discarded rather than queued, and a
    /// click with no route leaves the player idle.
    /// </summary>
    public void GetPath()
    {
        if (blockMovement)
            return;
        
        if (PlayerInput.touchedGOList[myId] == null)
            return;

        if (path != null)
        {
            PlayerInput.touchedGOList[myId] = null;
            return;
        }
            
            
        path = Graph.ShortestPath(currCube, PlayerInput.touchedGOList[myId].GetComponent<Cube>());
        PlayerInput.touchedGOList[myId] = null;

        if (path == null)
        {
            ResetPath();
            return;
        }

        // Cube edges depend on the level's rotation, so rotation stays locked until the path ends.
        EnableLevelRotation(false);
        index = 0;
    }

    private void TraverseExistingPath()
    {

        if (currCube == null)
            return;

        if (path == null)
            return;

        // The destination for path[index] is worked out once per step, and settedDestination is
        // cleared whenever index moves or the path ends.
        if (!settedDestination)
        {
        // A height gap over delayTranslateY means a drop or a climb. Dropping, the player walks to
        // a point level with its current cube; climbing, it first jumps instantly to the target's
        // height and then walks to the real cube.
        if (Mathf.Abs(currCube.transform.position.y - path[index].transform.position.y) > delayTranslateY)
        {
            Vector3 newDestinationPos;
            if (currCube.transform.position.y - path[index].transform.position.y > 0)
            {
                newDestinationPos = GetMagicalToLesserY(path[index].transform.position);
            }

            else
            {
                MoveAndLook(GetMagicalToGreaterY(path[index].transform.position) + path[index].transform.up * (height * 0.5f + heightPadding),
                    path[index].transform.localRotation, true);
                newDestinationPos = path[index].transform.position;
            }
                
                
            destination = destination == (newDestinationPos +
                                          path[index].transform.up * (height * 0.5f + heightPadding))
                ? destination
                : newDestinationPos + path[index].transform.up * (height * 0.5f + heightPadding);
            
            
        }
        else
        {
            destination = destination == (path[index].transform.position +
                                          path[index].transform.up * (height * 0.5f + heightPadding))
                ? destination
                : path[index].transform.position + path[index].transform.up * (height * 0.5f + heightPadding);
        }
        
      
            settedDestination = true;
        }
        
        
        if (Vector3.Distance(transform.position, destination) > minDist)
        {
            MoveAndLook(destination, path[index].transform.localRotation, false);
            
        }
            
        else
        {
            // On arrival, the player moves under the new cube and leaves any TurnRotation on the
            // cube it came from.
            transform.SetParent(path[index].transform);
            filteredPathByCube = false;
            
            if (currCube.GetComponent<TurnRotation>() && currCube.GetComponent<TurnRotation>().playersColList.Contains(gameObject))
                currCube.GetComponent<TurnRotation>().RemovePlayerToNbPlayerCol(gameObject);

            previousCurrCube = currCube;
            currCube = path[index];

            if (path[index].GetComponent<StationScript>())
            {
                // Only player 0 checks Orange stations and only player 1 checks Blue ones, but
                // reaching any station ends the path there.
                bool checkable = myId == 0 && path[index].GetComponent<StationScript>().color == "Orange" ||
                                   myId == 1 && path[index].GetComponent<StationScript>().color == "Blue";

                if (checkable)
                    path[index].GetComponent<StationScript>().CheckThis();


                audio.Play();

                    settedDestination = false; currCube = path[index];
                    transform.SetParent(currCube.transform);
                    ResetPath(); EnableLevelRotation(true);
                    return;
                
            }

            if (currCube.GetComponent<TurnRotation>() && !currCube.GetComponent<TurnRotation>().playersColList.Contains(gameObject))
                currCube.GetComponent<TurnRotation>().AddPlayerToNbPlayerCol(gameObject);
            
            // Snaps exactly onto the cube top when the walked destination differed from it, as
            // after a drop.
            if (destination != (path[index].transform.position
                + path[index].transform.up * (height * 0.5f + heightPadding)))
                MoveAndLook(path[index].transform.position + path[index].transform.up * (height * 0.5f + heightPadding),
                    path[index].transform.localRotation, true);
            
            
            // A cube tagged Final stops this player for good, since nothing in this class clears
            // blockMovement.
            if (currCube.tag == "Final")
            {
               blockMovement = true;
                settedDestination = false;
                ResetPath();
                EnableLevelRotation(true);
               
                return;
            }
            
            PlayerMotor    otherPlayerMotor = null;
            
            // Ends up with the last player in the list other than this one.
            foreach (var player in GameManager.playersList)
            {

                if (player == gameObject)
                    continue;
                otherPlayerMotor = player.GetComponent<PlayerMotor>();
            }

            // Player 1 stops short of its path end when, after all stations are checked, it reaches
            // the cube where the other player stands still.
            if (myId == 1)
            {
                if (otherPlayerMotor != null && index >= path.Count-3 && path[index] == otherPlayerMotor.currCube && otherPlayerMotor.path == null && GameManager.stationsNumberUnchecked <= 0)
                {
                    
                    settedDestination = false;
                    ResetPath();
                    EnableLevelRotation(true);

                    return;
                }
                
                // If player 1 is one step from its end on the cube the other player occupies, it
                // is put back on the cube the other player came from.
                if (otherPlayerMotor != null && index == path.Count - 2 && otherPlayerMotor.currCube == currCube)
                {
                    settedDestination = false;
                    currCube = otherPlayerMotor.previousCurrCube;
                    transform.SetParent(currCube.transform);
                    MoveAndLook(currCube.transform.position + currCube.transform.up * (height * 0.5f + heightPadding),
                        currCube.transform.localRotation, true);
           

                    ResetPath();
                    EnableLevelRotation(true);
                    return;
                }
            }

            
            // Once every station is checked, player 1 stops one cube early. With a 4-cube path,
            // player 0 stops at index 3 and player 1 at index 2.
            bool noStationNumber = GameManager.stationsNumberUnchecked <= 0 && myId == 1;

            int noStationNumerInt = noStationNumber ? 1 : 0;
            
            
            if (index + 1 + noStationNumerInt >= path.Count)
            {
                settedDestination = false;
                ResetPath();
                EnableLevelRotation(true);

                return;
                
            }

            destination = Vector3.zero;
            settedDestination = false;
            index++;
        }
        

    }

    /// <summary>
    /// index -1 marks the player as idle for HandleAnimations, and a null path lets GetPath accept
    /// the next click.
    /// </summary>
    private void ResetPath()
    {
        index = -1;
        path = null;
        destination = Vector3.zero;
    }

    /// <summary>
    /// Returns -1 on missing input, 0 when the edge from currCube to cube is usable now under
    /// Graph's rule, and 1 otherwise. cube must be one of currCube's neighbours.
    /// </summary>
    private int FilterPathByCube(Cube cube)
    {
        if (cube == null)
            return -1;
        if (levelGO == null)
            return -1;
        if (path == null)
            return -1;

        if (currCube.costToNeigh[currCube.neighbourCubesList.IndexOf(cube)] == -1)
        {
            return 0;
        }

        if (currCube.costToNeigh[currCube.neighbourCubesList.IndexOf(cube)] - levelGO.GetComponent<LevelRotator>().targetAngles.y == 0)
            return 0;

        return 1;
    }


    private void EnableLevelRotation(bool enable)
    {
        var levelComponent = levelGO.GetComponent<LevelRotator>();

        if (levelComponent == null)
        {
            Debug.LogWarning("LevelRotator.cs is missing in LevelGO.");
            return;
        }
        
        levelComponent.enableRotation = enable;
    }

    /// <summary>
    /// Keeps the current height and shifts the target's x and z down by the drop: currCube at y 2
    /// and a cube at (5,1,5) give (4,2,4).
    /// </summary>
    private Vector3 GetMagicalToLesserY(Vector3 realDestPos)
    {
        float gap = currCube.transform.position.y - realDestPos.y;
        return new Vector3(realDestPos.x - gap, currCube.transform.position.y, realDestPos.z - gap);
    }
    
    /// <summary>
    /// Takes the target's height and shifts the current x and z down by the climb: currCube at
    /// (3,0,3) and a cube at y 1 give (2,1,2).
    /// </summary>
    private Vector3 GetMagicalToGreaterY(Vector3 realDestPos)
    {
        float gap = realDestPos.y - currCube.transform.position.y;
        return new Vector3(currCube.transform.position.x - gap, realDestPos.y, currCube.transform.position.z - gap);
    }
    #endregion
}
