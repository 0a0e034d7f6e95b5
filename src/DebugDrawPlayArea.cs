/*
 * Runs in edit mode and makes Unity add a BoxCollider2D; it has no members.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider2D))]
public class DebugDrawPlayArea : MonoBehaviour
{
}
