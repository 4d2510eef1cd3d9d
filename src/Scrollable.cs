/*
 * Shifts the object by a 2D offset, leaving z alone, while enabled.
 */
using UnityEngine;

public class Scrollable : MonoBehaviour
{
    public void Move(Vector2 p_move)
    {
        if (!enabled)
        {
            return;
        }

        transform.position += new Vector3(p_move.x, p_move.y, 0);
    }
}
