/*
 * Turns an object on its local Y or X axis toward a target angle set by SetNewAngle, and links
 * cubes when a Y turn ends. Each accepted SetNewAngle raises GameManager.animationsPlaying, and
 * each finished turn lowers it. When a Y turn finishes, the cube pairs in set 0 or set 1, chosen
 * by index, become neighbours. X turns instead flip index between 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;

public class RotateCubes : MonoBehaviour
{
    /// <summary>
    /// True rotates about local Y and links cubes on arrival; false rotates about local X.
    /// </summary>
    public bool                y;
    private List<Cube>         myCubesList;

    private          float   targetAngle;
    public           float   speed = 1f;
    private          float   previousAngle  = -1f;
    private          bool    isRotating = false;
    private          int     index = 0;

    [Header("...........")]
    public List<Cube> from0;
    /// <summary>
    /// from0, to0 and value0 are parallel lists: pair i links from0[i] to to0[i] with cost
    /// value0[i], so to0 and value0 need at least as many entries as from0.
    /// </summary>
    public List<Cube> to0;
    
    public List<int>  value0;

    [Header("...........")]
    public List<Cube> from1;
    public List<Cube> to1;

    public List<int>  value1;

    private void Start()
    {
        myCubesList = new List<Cube>(GetComponentsInChildren<Cube>());
    }

    private void Update()
    {
        if (y)
        {
            // Turning runs whenever the angle is more than 0.3 degrees off target, even without a
            // SetNewAngle call, and speed is degrees per frame, not per second.
            if (Mathf.Abs(transform.localEulerAngles.y - targetAngle) > 0.3f)
            {
                transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(transform.localEulerAngles.x, targetAngle, transform.localEulerAngles.z), speed);
            }
            else
            {
                if (isRotating)
                {
                    isRotating = false;

                    switch (index)
                    {
                        case 0:
                        if (from0.Count > 0)
                        {
                            for (var i = 0; i < from0.Count; i++)
                            {
                                // Each pair is linked both ways, with the listed cost on the from
                                // side and cost 0 on the to side. Graph accepts cost 0 only while
                                // the level's target yaw is 0, and a link already present is left
                                // alone.
                                if (!from0[i].neighbourCubesList.Contains(to0[i]))
                                {
                                    from0[i].neighbourCubesList.Add(to0[i]);
                                    from0[i].costToNeigh.Add(value0[i]);
                                }

                                if (!to0[i].neighbourCubesList.Contains(from0[i]))
                                {
                                    to0[i].neighbourCubesList.Add(from0[i]);
                                    to0[i].costToNeigh.Add(0);
                                }
                            }
                        }
                        break;

                        case 1:
                        if (from1.Count > 0)
                        {
                            for (var i = 0; i < from1.Count; i++)
                            {
                                if (!from1[i].neighbourCubesList.Contains(to1[i]))
                                {
                                    from1[i].neighbourCubesList.Add(to1[i]);
                                    from1[i].costToNeigh.Add(value1[i]);
                                }

                                if (!to1[i].neighbourCubesList.Contains(from1[i]))
                                {
                                    to1[i].neighbourCubesList.Add(from1[i]);
                                    to1[i].costToNeigh.Add(0);
                                }
                            }
                        }
                        break;
                    }

                    print("qsdkqsl");
                    isRotating = false;
                    GameManager.animationsPlaying--;
                } 
            }
        }
        else
        {
            // Rotates around X, so arrival is tested on the X angle.
            if (Mathf.Abs(transform.localEulerAngles.x - targetAngle) > 0.3f)
            {
                transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(targetAngle, transform.localEulerAngles.y, transform.localEulerAngles.z), speed);
            }
            else
            {
                if (isRotating)
                {
                    isRotating = false;
                    GameManager.animationsPlaying--;
                    // index alternates 0, 1, 0 on each finished X turn.
                    index++;
                    index = index >= 2 ? 0 : index;
                }
            }
        }
    }

    /// <summary>
    /// Returns false and keeps the old target while a turn is still in progress.
    /// </summary>
    public bool SetNewAngle(float angle)
    {
        if (isRotating)
            return false;

        previousAngle = targetAngle;
        targetAngle = angle;

        isRotating = true;

        GameManager.animationsPlaying++;

        return true;
    }
}
