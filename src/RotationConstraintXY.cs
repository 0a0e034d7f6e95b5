/*
 * After the other updates each frame, optionally flattens rotation to the Z axis and pins the Z
 * position to a value set through ChangeZPosition.
 */
using UnityEngine;

public class RotationConstraintXY : MonoBehaviour
{
    // Off by default.
    public bool zFreeze = false;

    private bool isRenderPrioPresent = false;
    private float zPosition;

    public void ChangeZPosition(float newValue)
    {
        zPosition = newValue;
        isRenderPrioPresent = true;
    }

    void LateUpdate()
    {
        if (zFreeze)
        {
            // Nothing is pinned until ChangeZPosition has been called at least once.
            if (isRenderPrioPresent)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, gameObject.transform.rotation.z, gameObject.transform.rotation.w);
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, zPosition);
            }
        }
    }
}
