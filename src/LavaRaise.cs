/*
 * While the character is past x 558, raises this object by 0.02 per physics step until it reaches
 * y 41. Otherwise it snaps the object back to y -5.5.
 */
using UnityEngine;

public class LavaRaise : MonoBehaviour
{
    void FixedUpdate()
    {
        Vector3 ElevatorPosition;
        if (Config.Character.transform.position.x > 558)
        {
            if (transform.position.y < 41)
            {
                ElevatorPosition = new Vector3(transform.position.x, transform.position.y + 0.02f, transform.position.z);
                transform.position = ElevatorPosition;
            }
            else
            {
                // Once y 41 is reached, it is held there exactly; this branch also sets z to 0.
                ElevatorPosition = new Vector3(transform.position.x, 41, 0);
                transform.position = ElevatorPosition;
            }
        }
        else
        {
            // Going back left of 558 resets the object at once. A full rise from -5.5 to 41 takes
            // 2325 steps, about 46.5 s at the default 0.02 s step.
            ElevatorPosition = new Vector3(transform.position.x, -5.5f, 0);
            transform.position = ElevatorPosition;
        }
    }
}
