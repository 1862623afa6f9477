using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state the scripts share: the players, the stations and how many are unchecked, the colour
/// that plays, how many cube groups are turning, and the time remaining.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Attributes

    public static List<GameObject> playersList;
    public static List<GameObject> stations;
    public static int              stationsNumberUnchecked;
    public static string           color;
    public static int              animationsPlaying;

    public Material   checkedMaterial;
    public float      timeRemaining;
    public GameObject particleStation;

    #endregion

    #region Unity Functions

    /// <summary>
    /// The statics outlive a scene, so each level sets them afresh. "Blue" plays first, that is
    /// player 0, who carries the selection marker.
    /// </summary>
    private void Awake()
    {
        playersList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Player"));
        stations = new List<GameObject>();
        stationsNumberUnchecked = 0;
        animationsPlaying = 0;
        color = "Blue";
    }

    private void Update()
    {
        timeRemaining -= Time.deltaTime;
        if (timeRemaining < 0f)
            timeRemaining = 0f;
    }

    #endregion
}
