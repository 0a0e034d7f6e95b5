/*
 * Describes a goal area for one animal type: a path of transforms, a radius around its first
 * point, and a direction from its first to its last point. LineCreator uses these to decide
 * whether a drawn line snaps onto the path, and this class also switches the arrow and glow
 * helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetaDetector : MonoBehaviour 
{
	public Animal.AnimalType metaType;

	public float metaRadius;

	public Vector3 metaDirectionVector;

	public GameObject arrowIndicator;

	public GameObject glowIndicator;


	public List<Transform> finalPath = new List<Transform> ();

	void Start ()
	{
		// Overwrites any inspector value. With a single path point the vector is zero and the
		// direction check always fails.
		metaDirectionVector = (finalPath [finalPath.Count - 1].position - finalPath [0].position).normalized;
	}

	public List<Vector3> GetMetaPath()
	{
		List<Vector3> points = new List<Vector3>();

		foreach (var item in finalPath)
		{
			points.Add(item.position);
		}

		return points;
	}

	/// <summary>
	/// Compares in x and y only, and requires the point to be strictly inside metaRadius of the
	/// first path point.
	/// </summary>
	public bool ChceckIfMetaNear(Vector3 point)
	{
		if (Vector2.Distance(new Vector2(point.x, point.y), GetMetaPath()[0]) < metaRadius)
		{
			return true;
		}
		return false;
	}

    public void BlinkHelper(bool state)
    {
        if (state)
        {
            arrowIndicator.GetComponent<SpriteAlphaFader>().Show();
            arrowIndicator.GetComponent<PulseBehaviour>().EnablePulsing(state);
        }
        else
        {
            arrowIndicator.GetComponent<SpriteAlphaFader>().Hide();
        }

        // The glow pulse follows state both ways.
        glowIndicator.GetComponent<PulseAlphaBehaviour>().EnablePulse(state);
    }

    public bool CheckIfMetaInDirection(Vector3 firstPoint, Vector3 secondPoint)
    {
        Vector3 lastMetaDir = (secondPoint - firstPoint).normalized;

        Vector3 cross = Vector3.Cross(metaDirectionVector, lastMetaDir);
        float dot = Vector3.Dot(metaDirectionVector, lastMetaDir);

        // For unit vectors, dot > 0.5 means an angle under 60 degrees and cross below 0.8 means a
        // sine under 0.8. Together, the movement must lie within about 53 degrees of the meta
        // direction; a zero-length movement fails.
        if (cross.magnitude < 0.8f && dot > 0.5f)
        {
            return true;
        }

        return false;
    }

}
