/*
 * Drives line drawing from pointer input every frame. A press on an animal starts a Line, and
 * dragging over Ground feeds positions to it. The line ends on release over Ground, on reaching
 * maxPointCount, or when the pointer enters a meta area of the animal's type while moving in its
 * direction. Both endings build a CatmullRomSpline from the Line, hand it to the animal and clear
 * activeLine and clickedAnimal. Line calls back into IsLastPointGoodForMetaSnap when it hits a
 * restricted area, so the line can end in the middle of UpdateLine.
 */
using UnityEngine;

public class LineCreator : MonoBehaviour
{
    public GameObject linePrefab;
    public GameObject splinePrefab;

    public int maxPointCount = 20;

    private Line activeLine;
    /// <summary>
    /// Updated only while the meta snap test does not match. After the pointer enters a meta area,
    /// the direction check therefore measures movement from the last position before entry.
    /// </summary>
    private Vector2 lastMousePos = new Vector2(); //probowanie wyliczenia kiertunku gdzie przesuwa sie mysz aby sprawdzic czy ruch w kierunku meta wektora
    private Animal clickedAnimal;
    private MetaDetector meta;
    private bool _bGameOver = false;

    void Awake()
    {
        // Subscribes in Awake and unsubscribes in OnDestroy, where the unsubscribe is skipped once
        // the Singleton is no longer valid.
        Singleton.GameManager.OnGameOver += GameManager_OnGameOver;
    }

    void OnDestroy()
    {
        if(Singleton.IsValid)
            Singleton.GameManager.OnGameOver -= GameManager_OnGameOver;
    }

    void GameManager_OnGameOver(bool gameOver)
    {
        _bGameOver = gameOver;
    }

    void Update()
    {
        if(Singleton.TimeMachine.timeScale == 0f || _bGameOver)
            return;
        

        float maxDistance = 20f;
        if (Input.GetMouseButtonDown(0))
        {
            //raycast aby wgle istnialo zwierze

            int layerMask = 1 << LayerMask.NameToLayer("Animal") | 1 << LayerMask.NameToLayer("PathAnimal");
            // A zero direction turns the raycast into a point query at the cursor.
            RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, maxDistance, layerMask);
            if (hits.Length > 0)
            {
                Animal animalToSelect = null;
                float lastDistance = float.MaxValue;

                // Among hits with an Animal component, the one whose transform is nearest the
                // cursor wins, so overlapping animals resolve to the closest centre.
                foreach (var hit in hits)
                {
                    if (hit.transform.gameObject != null)
                    {
                        if (hit.transform.gameObject.GetComponent<Animal>() != null)
                        {
                            float currentDist =  Vector2.Distance(Camera.main.ScreenToWorldPoint(Input.mousePosition), hit.transform.position);

                            if (currentDist < lastDistance)
                            {
                                animalToSelect = hit.transform.gameObject.GetComponent<Animal>();
                                lastDistance = currentDist;
                            }
                        }
                    }
                }

                if (animalToSelect != null)
                {
                    StartNewLineForAnimal(animalToSelect);
                }
            }
        }

        //podniesienie lewego przycisku na padzie/touch
        if (Input.GetMouseButtonUp(0) && activeLine != null)
        {
            //sprawdzanie czy podniesiony na ziemi
            int layerMask = 1 << LayerMask.NameToLayer("Ground");

            // Release is handled before the drag step, so after EndLineEdit activeLine is null and
            // the drag block is skipped this frame. A release away from Ground leaves the line
            // active.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, maxDistance, layerMask);
            if (hit.collider != null)
            {
                if (hit.transform.gameObject != null)
                {
                    EndLineEdit(hit.point);
                }
            }
        }

        //zmiana pozycji myszki/triggera
        if (activeLine != null)
        {
            //sprawdzanie czy mysza na ziemi
            int layerMask = 1 << LayerMask.NameToLayer("Ground");

            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, maxDistance, layerMask);

            if (hit.collider != null)
            {
                // Once the line holds maxPointCount control points, it is closed at the pointer
                // instead of extended.
                if (activeLine.GetControlPointsCount() < maxPointCount)
                {
                    activeLine.UpdateLine(hit.point);

                    // UpdateLine can end the line through IsLastPointGoodForMetaSnap, which sets
                    // activeLine to null.
                    if (activeLine != null)
                    {
                        // Requires more than one control point, a meta of this animal's type in
                        // range, and a line that has not hit a restricted area.
                        if (activeLine.GetControlPointsCount() > 1 && Singleton.GameManager.CheckIfPointInRangeOfMetaType(hit.point, clickedAnimal.GetAnimalType(), out meta) && activeLine.IsLineCorrect())
                        {
                            // If the direction check fails nothing happens and lastMousePos stays
                            // put, so the next frame tests again from the same start.
                            if (meta.CheckIfMetaInDirection(lastMousePos, hit.point))
                            {
                                // With more than four control points, the last one is removed if
                                // it lies within metaRadius of the meta path's first point.
                                if(activeLine.GetControlPointsCount() > 4)
                                    activeLine.DeleteLastPointsInRadius(meta.GetMetaPath()[0], meta.metaRadius, 1);

                                EndLineWithMeta();
                            }
                        }
                        else
                        {
                            lastMousePos = hit.point;
                        }
                    }
                }
                else
                {
                    EndLineEdit(hit.point);
                }
            }
        }
    }

    /// <summary>
    /// Runs the same test as the drag step but without the line-correct condition. When it returns
    /// true, it has already ended the line with a meta snap. It relies on activeLine and
    /// clickedAnimal being set.
    /// </summary>
    public bool IsLastPointGoodForMetaSnap(Vector3 point)
    {
        if (activeLine.GetControlPointsCount() > 1)
        {
            if (Singleton.GameManager.CheckIfPointInRangeOfMetaType(point, clickedAnimal.GetAnimalType(), out meta))
            {
                if (meta.CheckIfMetaInDirection(lastMousePos, point))
                {
                    if (activeLine.GetControlPointsCount() > 4)
                        activeLine.DeleteLastPointsInRadius(meta.GetMetaPath()[0], meta.metaRadius, 1);

                    EndLineWithMeta();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        return false;
    }
    
    private void StartNewLineForAnimal(Animal animal)
    {
        clickedAnimal = animal;
        clickedAnimal.SelectAnimal();

        GameObject line = Instantiate(linePrefab);
        activeLine = line.GetComponent<Line>();

        clickedAnimal.SetLine(activeLine);

        // This first UpdateLine call places the first dot and the doubled start control point at
        // the animal.
        activeLine.UpdateLine(animal.transform.position);

        lastMousePos = animal.transform.position;

        //highlight minŻ
        Singleton.GameManager.BlinkMetaHelperOfMetaType(clickedAnimal.GetAnimalType(),true);
    }

    private void EndLineEdit(Vector3 point)
    {
        //unhighlight minŻ
        Singleton.GameManager.BlinkMetaHelperOfMetaType(clickedAnimal.GetAnimalType(), false);
        activeLine.EndLineEdit(point);

        GameObject spline = Instantiate(splinePrefab);

        CatmullRomSpline splineScript = spline.GetComponent<CatmullRomSpline>();
        // Without the meta flag, the spline always gets the wrong-end marker.
        splineScript.SetAllPoints(activeLine);

        splineScript.DrawSpline();

        clickedAnimal.SetSpline(splineScript);

        clickedAnimal = null;
        activeLine = null;
    }

    private void EndLineWithMeta()
    {
        //unhighlight minŻ
        Singleton.GameManager.BlinkMetaHelperOfMetaType(clickedAnimal.GetAnimalType(), false);
        activeLine.AddMetaSnap(meta.GetMetaPath());

        GameObject spline = Instantiate(splinePrefab);

        CatmullRomSpline splineScript = spline.GetComponent<CatmullRomSpline>();
        // With the flag set, the spline reports reaching the goal only if the line stayed correct.
        splineScript.SetAllPoints(activeLine, true);

        splineScript.DrawSpline();

        clickedAnimal.SetSpline(splineScript);

        // Clearing both fields stops Update from feeding this line and lets the next press start a
        // new one.
        clickedAnimal = null;
        activeLine = null;
    }
}
