/*
 * Draws an editor gizmo at the object's position when it has a Rigidbody2D. The gizmo is white
 * while the body sleeps and red while it is awake, at 75% opacity.
 */
using UnityEngine;

public class RigidbodyHighlighter : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        if (GetComponent<Rigidbody2D>())
        {
            Color gColor = GetComponent<Rigidbody2D>().IsSleeping() ? Color.white : Color.red;
            gColor.a = 0.75f;
            Gizmos.color = gColor;

            if (GetComponent<Collider>().GetType() == typeof(SphereCollider))
            {
                Gizmos.DrawSphere(transform.position, 1f);
            }
            else
            {
                // Any collider other than a sphere is drawn as a flat 2 by 2 box.
                Gizmos.DrawCube(transform.position, new Vector3(2f, 2f, 0.2f));
            }
        }
    }
}
