/*
 * Surrounds a play area with four Restricted-layer box colliders, one on each side, after removing
 * boxes left from an earlier run; Line linecasts against this layer.
 */
using UnityEngine;

public class RestrictedArea : MonoBehaviour {

    /// <summary>
    /// Thickness of the left and right boxes, and of the top and bottom boxes.
    /// </summary>
    float width = 10;
    float height = 10; 

    public void GenerateRestrictedArea()
    {
        //destroy old one - its better to do this - may have mistake (settings should be vor normal area, not large)
        var oldCollider = GetComponentsInChildren<BoxCollider2D>();
        // Child objects carrying a BoxCollider2D are removed immediately, while this object itself
        // is kept.
        foreach (var item in oldCollider)
        {
            if (item.gameObject != gameObject)
                DestroyImmediate(item.gameObject);
        }

        // Centre of the area: the parent's position plus the offset of the first BoxCollider2D
        // found on this object or its parents.
        Vector2 planeCenter = transform.parent.position.ToVector2() + GetComponentInParent<BoxCollider2D>().offset;

        Vector2 distToSide = GetComponentInParent<BoxCollider2D>().size;

        GameObject right = new GameObject("right");
        right.layer = LayerMask.NameToLayer("Restricted");
        right.transform.SetParent(transform);
        BoxCollider2D rightHitbox = right.AddComponent<BoxCollider2D>();
        rightHitbox.size = new Vector2(width, distToSide.y);
        // Each box sits half its thickness beyond its edge. Example: an area of 20 by 12 at the
        // origin gives a right box of 10 by 12 centred at (15, 0), spanning x 10 to 20, and a top
        // box of 20 by 10 centred at (0, 11), spanning y 6 to 16.
        right.transform.position = new Vector2(distToSide.x / 2 + width / 2, 0) + planeCenter;

        GameObject left = new GameObject("left");
        left.layer = LayerMask.NameToLayer("Restricted");
        left.transform.SetParent(transform);
        BoxCollider2D leftHitbox = left.AddComponent<BoxCollider2D>();
        leftHitbox.size = new Vector2(width, distToSide.y);
        left.transform.position = new Vector2(-(distToSide.x / 2 + width / 2), 0) + planeCenter;

        GameObject up = new GameObject("top");
        up.layer = LayerMask.NameToLayer("Restricted");
        up.transform.SetParent(transform);
        BoxCollider2D upHitbox = up.AddComponent<BoxCollider2D>();
        upHitbox.size = new Vector2(distToSide.x, height);
        up.transform.position = new Vector2(0, distToSide.y / 2 + height / 2) + planeCenter;

        GameObject down = new GameObject("bottom");
        down.layer = LayerMask.NameToLayer("Restricted");
        down.transform.SetParent(transform);
        BoxCollider2D downHitbox = down.AddComponent<BoxCollider2D>();
        downHitbox.size = new Vector2(distToSide.x, height);
        down.transform.position = new Vector2(0, -(distToSide.y / 2 + height / 2)) + planeCenter;
    }

}
