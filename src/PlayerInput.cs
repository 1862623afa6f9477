/*
 * Turns clicks on Traversable-layer objects into move targets in touchedGOList, which each
 * PlayerMotor reads and clears at its myId slot. While stations remain unchecked, the click goes
 * to one player chosen from GameManager.color. Otherwise, or in debug mode, both players get it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public bool debug; 
    
    public static int selectedId;
    /// <summary>
    /// Each PlayerMotor adds one slot in its Start, so writing slots 0 and 1 needs two players to
    /// have started.
    /// </summary>
    public static List<GameObject> touchedGOList = null;

    [SerializeField] 
    GameObject particleSelected;

    private Camera mainCam;
    
    private void Awake()
    {
        mainCam = Camera.main;
        touchedGOList = new List<GameObject>();
    }

    private void Start()
    {
        // The selection effect is attached to the first player in GameManager.playersList.
        particleSelected.transform.SetParent(GameManager.playersList[0].transform, false);
    }

    private void Update()
    {
        ClickOnScreen();
    }

    private void ClickOnScreen()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var ray = mainCam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out RaycastHit hit))
            {

                
                if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Traversable"))
                {
                    
                    if (GameManager.stationsNumberUnchecked > 0 && !debug)
                    {
                        // After a Blue station is checked, the click moves player 0; after an
                        // Orange one, player 1.
                        if (GameManager.color == "Blue")
                        {
                            touchedGOList[0] = hit.transform.gameObject;
                        }
                        else 
                        {
                            touchedGOList[1] = hit.transform.gameObject;
                        }
                    }
                    else
                    {
                        touchedGOList[0] = hit.transform.gameObject;
                        touchedGOList[1] = hit.transform.gameObject;

                    }
                    
                }

            }
        }
    }
}
