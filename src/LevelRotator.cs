/*
 * Turns the level about Y in steps of rotatingAngle when Q or D is pressed, easing toward
 * targetAngles at smooth degrees per second. Graph compares edge costs against targetAngles.y, and
 * PlayerMotor turns enableRotation off while a player walks.
 */
using UnityEngine;

public class LevelRotator : MonoBehaviour
{
    public  Vector3 targetAngles;
    private float   horizontalInput;
    public  int     rotatingAngle = 90;
    private int     desiredYAngle;

    public float smooth         = 1;
    public bool  enableRotation = true;
    private void Awake()
    {
        targetAngles = transform.rotation.eulerAngles;
    }

    private void Update()
    {
        // GetKeyDown gives one step per press, negative for Q and positive for D, and any press
        // made while the level is still turning is dropped.
        horizontalInput = !enableRotation ? 0 :
            Input.GetKeyDown(KeyCode.Q) ? -1 : Input.GetKeyDown(KeyCode.D) ? 1 :  0;
            
        float yAngle = transform.rotation.eulerAngles.y;
        // The angle read back from the rotation carries float rounding, so arrival is an
        // approximate comparison: input counts only once MoveTowards has landed on the target.
        if (Mathf.Approximately(yAngle, targetAngles.y))
        {
            if (horizontalInput != 0)
            {
                // The step is taken only while the result stays between 0 and 270. With 90-degree
                // steps the angle runs 0, 90, 180, 270, and a press past either end is ignored.
                if (desiredYAngle + Mathf.Sign(horizontalInput) * rotatingAngle >= 0 &&
                    desiredYAngle + Mathf.Sign(horizontalInput) * rotatingAngle <= 270)
                    desiredYAngle += (int) Mathf.Sign(horizontalInput) * rotatingAngle;
                targetAngles =  desiredYAngle *  Vector3.up;
                targetAngles.y = targetAngles.y >= 360 || targetAngles.y <= -360 ? Mathf.Abs(targetAngles.y) : targetAngles.y;


                horizontalInput = 0;

            }
        }

        else
        {
            // MoveTowards moves at most smooth degrees per second, and a yaw reaching ±360 is
            // reset to zero.
            transform.eulerAngles = Vector3.MoveTowards(transform.eulerAngles, targetAngles, smooth * Time.deltaTime);
            transform.eulerAngles = transform.eulerAngles.y >= 360 || transform.eulerAngles.y <= -360
                ? Vector3.zero
                : transform.eulerAngles;
            
        }
    }
}
