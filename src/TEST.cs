/*
 * While any key is held, moves the object each frame by 1.77 units along −x, +y and −z.
 */
using UnityEngine;

public class TEST : MonoBehaviour
{
    void Update()
    {
        if (Input.anyKey)
        {
            transform.position = new Vector3(transform.position.x - 1.77f, transform.position.y + 1.77f, transform.position.z - 1.77f);
        }
            
    }
}
