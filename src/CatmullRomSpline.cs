/*
 * Turns a Line's control points into a smoothed path. SetAllPoints takes the control point list
 * and decides whether the path counts as reaching its goal. DrawSpline then samples a Catmull-Rom
 * curve through the points, passes them to the LineRenderer in reverse order and places an end
 * marker. The sampled points stay in splinePoints, which GetSplinePoints and CalculateContinuity
 * expose. SetAllPoints must run before DrawSpline, because DrawSpline reads controlPointsList.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatmullRomSpline : MonoBehaviour {

    public LineRenderer lineRenderer;

    private bool isMetaOnEnd = false;

    private List<Vector3> splinePoints = new List<Vector3>();
    /// <summary>
    /// Holds the list instance that Line.GetControlPointsList returns, and SetAllPoints makes no
    /// copy of it, so later changes to the Line's control points show up here.
    /// </summary>
    private List<Vector3> controlPointsList;

    public Material pathWithGoalMaterial;
    public Material pathMaterial;
    public GameObject wrongPathEnd;
    public GameObject goodPathEnd;

    public void SetAllPoints(Line line, bool metaSnap = false)
    {
        controlPointsList = line.GetControlPointsList();
        // Goal status needs both the meta snap flag and a line that never hit a restricted area,
        // so a plainly finished line always gets false.
        if (metaSnap && line.IsLineCorrect())
        {
            SetMetaStatus(true);
        }
        else
        {
            SetMetaStatus(false);
        }
    }

    private void SetMetaStatus(bool metaOnEnd)
    {
        isMetaOnEnd = metaOnEnd;
    }

    public void DrawSpline()
    {
        // Line stores its start and end points twice, so the outer entries act only as curve
        // tangents and segments run from index 1 to Count-3. For Count 6 that is three segments
        // and 15 points, from control point 1 to control point 4. With 4 or fewer points nothing
        // is drawn and no end marker appears.
        if (controlPointsList.Count > 4)
        {
            for (int i = 0; i < controlPointsList.Count; i++)
            {
                if (i == 0 || i == (controlPointsList.Count - 2) || i == (controlPointsList.Count - 1))
                {
                    continue;
                }

                CalculateCatmullRomSpline(i);
            }

            //path colour
            if (isMetaOnEnd)
            {
                lineRenderer.material = pathWithGoalMaterial;
            }
            else
            {
                lineRenderer.material = pathMaterial;
            }

            //backwards rendering - else it draws with wrong orientation of parametrization
            lineRenderer.positionCount = splinePoints.Count;

            for (int i = 0; i <= (splinePoints.Count - 1); i++)
            {
                // Position 0 receives the last sampled point.
                lineRenderer.SetPosition(i, splinePoints[splinePoints.Count - 1 - i]);
            }

            if (!isMetaOnEnd)
            {
                // The end marker goes on the last sampled point, which is the last control point
                // the curve reaches, and is parented under this object.
                GameObject wrongEnd = Instantiate(wrongPathEnd, transform);
                wrongEnd.transform.position = splinePoints[splinePoints.Count - 1];
            }
            else
            {
                GameObject goodEnd = Instantiate(goodPathEnd, transform);
                goodEnd.transform.position = splinePoints[splinePoints.Count - 1];
            }
        }
    }

    private void CalculateCatmullRomSpline(int pos)
    {
        Vector3 p1 = controlPointsList[ClampListPos(pos - 1)];
        Vector3 p2 = controlPointsList[pos];
        // When called from DrawSpline the indices already stay inside the list, so ClampListPos
        // changes nothing there.
        Vector3 p3 = controlPointsList[ClampListPos(pos + 1)];
        Vector3 p4 = controlPointsList[ClampListPos(pos + 2)];

        float lineQuality = 0.2f; // jak blisko siebie maja byc wyliczone punkty

        //segmenty linii
        int pointsPerSegment = Mathf.FloorToInt(1f / lineQuality);

        // 1 / 0.2 gives five points per segment, at t = 0.2, 0.4 up to 1.0. t = 0 is skipped, so
        // each segment starts just past p2 and ends exactly on p3.
        for (int i = 1; i <= pointsPerSegment; i++)
        {
            float t = i * lineQuality;
            // The Vector3 points pass into Vector2 parameters, which drops z, and z is then set to
            // a fixed depth.
            Vector3 newPos = GetCatmullRomPosition(t, p1, p2, p3, p4);
            newPos.z = -0.1f;
            splinePoints.Add(newPos);
        }
    }

    /// <summary>
    /// Wraps out-of-range indices: -1 becomes the last index, Count becomes 0, and anything above
    /// Count becomes 1.
    /// </summary>
    private int ClampListPos(int pos)
    {
        if (pos < 0)
        {
            pos = controlPointsList.Count - 1;
        }

        if (pos > controlPointsList.Count)
        {
            pos = 1;
        }
        else if (pos > (controlPointsList.Count - 1))
        {
            pos = 0;
        }

        return pos;
    }

    private Vector2 GetCatmullRomPosition(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        //p0 first control point
        //p3 second control point

        Vector2 a = 2f * p1;
        Vector2 b = p2 - p0;
        Vector2 c = 2f * p0 - 5f * p1 + 4 * p2 - p3;
        Vector2 d = -p0 + 3f * p1 - 3f * p2 + p3;

        //krzywa
        Vector2 pos = 0.5f * (a + (b * t) + (c * t * t) + (d * t * t * t));

        // Uniform Catmull-Rom form: at t = 0 the result is p1 and at t = 1 it is p2, while p0 and
        // p3 only shape the tangents.
        return pos;
    }

    /// <summary>
    /// Returns the splinePoints index nearest, in x and y, to control point lineIndex, or 0 when
    /// splinePoints is empty. The strict less-than keeps the first of equally near points.
    /// </summary>
    public int CalculateContinuity(int lineIndex)
    {
        int nearestIndex = 0;
        float minDistance = float.MaxValue;

        for (int i = 0; i <= splinePoints.Count - 1; i++)
        {
            float distance = Vector2.Distance(controlPointsList[lineIndex], splinePoints[i]);

            if (distance < minDistance)
            {
                nearestIndex = i;
                minDistance = distance;
            }
        }

        return nearestIndex;
    }

    public List<Vector3> GetSplinePoints()
    {
        return splinePoints;
    }

    public bool IsSplineEndWithMeta()
    {
        return isMetaOnEnd;
    }

}
