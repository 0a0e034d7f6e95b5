/*
 * Draws a red debug ray along each contact's normal, from its contact point, on every frame a
 * collision begins or continues.
 */
using UnityEngine;

public class CollisionHighlighter : MonoBehaviour
{
	void OnCollisionEnter(Collision c)
	{
		foreach (ContactPoint contact in c.contacts)
		{
			Debug.DrawRay(contact.point, contact.normal, Color.red);
		}
	}

	void OnCollisionStay(Collision c)
	{
		foreach (ContactPoint contact in c.contacts)
		{
			Debug.DrawRay(contact.point, contact.normal, Color.red);
		}
	}
}
