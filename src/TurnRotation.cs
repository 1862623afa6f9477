/*
 * Tracks which players stand on a cube and turns a RotateCubes object through a sequence of angles
 * as players step on. Each added player requests valuesSeq[index]. index advances, wrapping to 0,
 * only when the request is accepted, so a request made mid-turn asks for the same angle again next
 * time. The animator's ON flag stays true while any player is listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurnRotation : MonoBehaviour
{
    [SerializeField]
    public         List<float> valuesSeq;
    public RotateCubes rotate;

    [SerializeField]
    private         int         index;

    public Animator anim;

    public List<GameObject> playersColList;

    private void Awake()
    {
        playersColList = new List<GameObject>();
    }

    private void Start()
    {
        if (!anim)
        {
            anim = GetComponentInChildren<Animator>();
        }
    }

    public void AddPlayerToNbPlayerCol(GameObject playerGO)
    {
        playersColList.Add(playerGO);

        if (rotate.SetNewAngle(valuesSeq[index]))
            index++;
        index = index >= valuesSeq.Count ? 0 : index;

        if (playersColList.Count > 0)
        {
            anim.SetBool("ON", true);
        }
    }

    public void RemovePlayerToNbPlayerCol(GameObject playerGO)
    {
        playersColList.Remove(playerGO);

        
       
        if (playersColList.Count <= 0)
        {
            anim.SetBool("ON", false);
        }
    }
}
