/*
 * Builds a drawn path from pointer positions. UpdateLine places the first dot, then SetPoint lays
 * dots at fixed spacing toward each new position and records a sparser list of control points that
 * CatmullRomSpline later smooths. Each new section is linecast against the Restricted layer. On a
 * hit, the line either passes to LineCreator's meta snap check or becomes incorrect; after that,
 * dots use the bad prefab and no more control points are added. EndLineEdit or AddMetaSnap closes
 * the control point list, and HideLine or DestroyLine removes the dots.
 */
using System.Collections.Generic;
using UnityEngine;

public class Line : MonoBehaviour
{
    public GameObject goodDotPrefab;
    public GameObject badDotPrefab;
    public float dotDistance = 2f;
    public int controlPointInterwal = 3;
    public float fadeTime = .6f;

    private Color dotColor = Color.magenta;
    private GameObject owner;

    /// <summary>
    /// Start and end points are stored twice so the spline passes through them instead of using
    /// them only as tangents.
    /// </summary>
    private List<Vector3> controlPoints = new List<Vector3>();
    private List<GameObject> pathGameObjects = new List<GameObject>();

    private bool isLineCorrect = true;

    //zmiana pozycji myszki/triggera
    #region Mouse
    public void UpdateLine(Vector3 mousePos)
    {
        //pierwsze wywolanie
        if (controlPoints.Count == 0)
        {
            controlPoints = new List<Vector3>();

            var dot = Instantiate(goodDotPrefab);
            dot.GetComponentInChildren<SpriteRenderer>().color = dotColor;
            dot.transform.SetParent(transform, false);
            dot.transform.position = mousePos;


            pathGameObjects.Add(dot);

            controlPoints.Add(mousePos);
            // Second copy of the start point, needed by the spline.
            controlPoints.Add(mousePos);
        }
        else
        {
            SetPoint(mousePos);
        }
    }
    #endregion

    public void SetOwner(Animal animal)
    {
        owner = animal.gameObject;
        dotColor = animal.GetAnimalColor();
    }

    public GameObject GetOwner()
    {
        return owner;
    }

    private void SetPoint(Vector3 point)
    {

        // Distance is measured from the last placed dot, not from the previous pointer position,
        // so a short move carries its remainder over to later calls.
        float distance = Vector3.Distance(pathGameObjects[pathGameObjects.Count - 1].transform.position, point);

        if (distance >= dotDistance)
        {
            //punkt w kierunku ostatniego
            Vector3 dir = (point - pathGameObjects[pathGameObjects.Count - 1].transform.position);
            dir.Normalize();

            // Example: dotDistance 2 and distance 5.3 give two dots, 2 and 4 units out, and the
            // remaining 1.3 units wait for the next call.
            int loopDistance = Mathf.FloorToInt(distance / dotDistance);

            //tworzenie wszystkich punktow pomiedzy poprzednim a tym co zostal wcisniety
            for (int i = 1; i <= loopDistance; i++)
            {
                // The last dot changes on each pass, so the dots step outward along dir.
                Vector3 pos = pathGameObjects[pathGameObjects.Count - 1].transform.position + dir * dotDistance;

                GameObject nextPoint;

                if (isLineCorrect)
                {
                    //restricted area
                    if (!CheckIfSectionClear(pathGameObjects[pathGameObjects.Count - 1].transform.position, pos))
                    {
                        Vector3 lastPointBeforeCollision = FindLastPointBeforeCollision(pathGameObjects[pathGameObjects.Count - 1].transform.position, pos);

                        // When this returns true, LineCreator has already ended the line with a
                        // meta snap and cleared its active line, so the method stops without
                        // placing a dot.
                        if (!Singleton.GameManager.lineCreator.IsLastPointGoodForMetaSnap(lastPointBeforeCollision))
                        {
                            SetLineAsIncorrect();

                            // The last clear point goes in twice to close the control points,
                            // since later control point adds require isLineCorrect.
                            controlPoints.Add(lastPointBeforeCollision);
                            controlPoints.Add(lastPointBeforeCollision);

                            nextPoint = Instantiate(badDotPrefab, transform);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        nextPoint = Instantiate(goodDotPrefab, transform);
                        SoundManager.PlaySFX("Line_creating");
                        nextPoint.GetComponentInChildren<SpriteRenderer>().color = dotColor;
                    }
                }
                else
                {
                    nextPoint = Instantiate(badDotPrefab, transform);
                }

                //jezeli linia prosta rysowanie sie od nowa dlatego  to nie jest po miedzy
                nextPoint.transform.localScale = Vector3.zero;

                nextPoint.transform.position = pos;

                // Each dot's right axis first points back at the previous dot; the loop below then
                // re-aims all dots except the newest.
                nextPoint.transform.right = pathGameObjects[pathGameObjects.Count - 1].transform.position - nextPoint.transform.position;


                pathGameObjects.Add(nextPoint);

                //co X val dodaje punkt kontrolny
                if (pathGameObjects.Count % controlPointInterwal == 0 && isLineCorrect)
                {
                    // The count includes the first dot: with an interval of 3, the 3rd, 6th and
                    // 9th dots become control points.
                    controlPoints.Add(pos);
                }
            }
        }

        //przekierowanie
        for (int i = 0; i < pathGameObjects.Count - 1; i++)
        {
            // Aims each dot except the newest at the child named tailTarget of the following dot.
            // This runs on every call, even when no dot was added, and each dot prefab needs that
            // child.
            pathGameObjects[i].transform.right = pathGameObjects[i +1].transform.Find("tailTarget").transform.position - pathGameObjects[i].transform.position;
        }
    }

    /// <summary>
    /// Adding the release position twice closes the control points so the spline ends on it. An
    /// incorrect line already ended at its collision point, so nothing is added then.
    /// </summary>
    public void EndLineEdit(Vector3 mousePos)
    {
        if (isLineCorrect)
        {
            //dodanie ostatniej pozycji zeby linia dotknela zwierza
            controlPoints.Add(mousePos);
            controlPoints.Add(mousePos);
        }
    }

    /// <summary>
    /// Each meta path point is appended once, after the points drawn so far.
    /// </summary>
    public void AddMetaSnap(List<Vector3> metaPath)
    {
        foreach (Vector3 point in metaPath)
        {
            controlPoints.Add(point);
        }

        //play sound
        SoundManager.PlaySFX(SoundManager.LoadFromGroup("meta_snap"));
    }

    public void DeleteLastPointsInRadius(Vector3 origin, float radius, int checkLastXPoints)
    {
        List<Vector3> toBeRemoved = new List<Vector3>();

        // The check window covers at most all control points, taken from the end of the list.
        if (checkLastXPoints >= controlPoints.Count)
        {
            checkLastXPoints = controlPoints.Count;
        }

        for (int i = controlPoints.Count - checkLastXPoints; i < controlPoints.Count; i++)
        {
            float dist = Vector2.Distance(new Vector2(controlPoints[i].x, controlPoints[i].y), new Vector2(origin.x, origin.y));
            if (dist <= radius)
            {
                toBeRemoved.Add(controlPoints[i]);
            }
        }

        foreach (var item in toBeRemoved)
        {
            // List.Remove deletes the first equal value, which is an earlier copy when the same
            // point is stored twice.
            controlPoints.Remove(item);
        }

    }

    public void DestroyLine()
    {
        foreach (var item in pathGameObjects)
        {
            Destroy(item);
        }

        Destroy(gameObject);
    }

    public void HideLine()
    {
        foreach (var item in pathGameObjects)
        {
            item.GetComponentInChildren<SpriteAlphaFader>().Hide();
        }

        // Invoke finds the method by its name string, so renaming DestroyLine breaks this delayed
        // call, which runs fadeTime seconds later.
        Invoke("DestroyLine", fadeTime);
    }

    public int GetControlPointsCount()
    {
        return controlPoints.Count;
    }

    public Vector3 GetControlPoint(int index)
    {
        return controlPoints[index];
    }

    public List<Vector3> GetControlPointsList()
    {
        return controlPoints;
    }

    private bool CheckIfSectionClear(Vector2 a, Vector2 b)
    {
        // Only colliders on the Restricted layer, such as those RestrictedArea builds, block a
        // section.
        int layer = 1 << LayerMask.NameToLayer("Restricted");
        RaycastHit2D hit = Physics2D.Linecast(a, b, layer);

        if (hit)
        {
            return false;
        }

        return true;
    }

    private void SetLineAsIncorrect()
    {
        isLineCorrect = false;

        //play sound
        SoundManager.PlaySFX("Error_line", false, 0, float.MaxValue, float.MaxValue, new Vector3());
        Vibration.Vibrate(30);
    }

    public bool IsLineCorrect()
    {
        return isLineCorrect;
    }

    /// <summary>
    /// Tries the points at 2/3, 1/3 and 0 of the way from a to b, and returns the first whose
    /// section from a is clear, with a as the fallback. Example: a 3-unit section tries 2, then 1,
    /// then 0 units out.
    /// </summary>
    private Vector3 FindLastPointBeforeCollision(Vector2 a, Vector2 b)
    {
        int checkCount = 3;
        float dist = Vector3.Distance(a, b);

        dist = dist / checkCount;

        Vector2 dir = (b - a).normalized;

        Vector3 lastGoodPoint = new Vector3();

        for (int i = checkCount - 1; i >= 0; i--)
        {
            lastGoodPoint = a + dir * (i * dist);

            if (CheckIfSectionClear(a, lastGoodPoint))
            {
                return lastGoodPoint;
            }
        }

        return a;
    }
}
