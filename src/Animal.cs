/*
 * Drives one animal on the play field: Init loads its speed, radii, score and animation from the
 * config manager, and FixedUpdate then moves it on each physics step. A drawn spline is followed
 * first, then a line of control points, and otherwise the animal keeps walking along
 * directionVector, which is reflected when it bumps a collider. When a spline's points run out and
 * the spline ends at meta, the animal scores and is destroyed. After every move,
 * DetectFatalCollision checks nearby animals, switches the alarm sprite and reports close contacts
 * to the game manager. Game-over and summary-popup events freeze the animal or clear its paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{

	public GameObject alarm;
    public GameObject selectedIndicator;
    public Animator animalRepresentation;
    public GameObject metaReachAnimation;
    public RuntimeAnimatorController cowAnimation;
    public RuntimeAnimatorController pigAnimation;
    public RuntimeAnimatorController chickenAnimation;
    public RuntimeAnimatorController duckAnimation;

    /// <summary>
    /// Stays magenta until Init replaces it with the configured colour, and is returned by
    /// GetAnimalColor.
    /// </summary>
    private Color animalColor = Color.magenta;

    /// <summary>
    /// Holds the points returned by the spline's GetSplinePoints; iterator walks this list in
    /// order.
    /// </summary>
    private List <Vector3> activeSplinePoints = new List<Vector3>();

    /// <summary>
    /// FixedUpdate does nothing while this is false. A game over or a fatal collision clears it,
    /// and OnGameOver(false) sets it again.
    /// </summary>
    private bool _bAlive = true;
    private float collisionRadius;
    private float alarmRadius;
    /// <summary>
    /// Is the largest distance MoveTowards may cover in one FixedUpdate, so movement speed scales
    /// with the physics rate.
    /// </summary>
    private float step;
    /// <summary>
    /// Is the free-walk heading. It is also updated while the animal follows a path, so after the
    /// path ends the animal keeps its last heading.
    /// </summary>
    private Vector2 directionVector = new Vector2();
    

    private AnimalType animalType;

    [HideInInspector]
    public Line activeLine;
    [HideInInspector]
    public CatmullRomSpline activeSpline;

    private int points;
    /// <summary>
    /// Is the index of the next target point in the spline points or the line control points.
    /// SetLine resets it to 0, and SetSpline replaces it with the result of CalculateContinuity.
    /// </summary>
    private int iterator = 0;

    /// <summary>
    /// Is the last alarm state applied, so SetAlarm reacts only to changes.
    /// </summary>
    private bool _bAlarmState = false;

    /// <summary>
    /// Stays true until the first OnCollisionExit2D, so contacts that already exist at spawn do not
    /// bounce the animal.
    /// </summary>
    private bool ignoreSpawnCollision = true;

    public enum AnimalType
    {
        COW,
        PIG,
        CHICKEN,
        DUCK
    }

    public enum Direction
    {
        UP,
        DOWN,
        UP_LEFT,
        UP_RIGHT,
        DOWN_LEFT,
        DOWN_RIGHT
    }

    /// <summary>
    /// Copies the per-type config. Until it runs, step and both radii are 0, so the animal cannot
    /// move and overlap checks use zero radii. The two-argument Vector3 constructor sets the z
    /// scale to 0.
    /// </summary>
    public void Init(AnimalType animal)
    {
        DataManager.ConfigDataManager.AnimalObject animalConf = Singleton.DataManager.ConfigManager.Viewer.GetAnimalDescription(animal);

        collisionRadius = animalConf.collisionRadius;
        alarmRadius = animalConf.alarmRadius;
        step = animalConf.step;
        animalType = animal;
        animalColor = animalConf.color;
        points = animalConf.pointValue;
        SetProperAnimation(animal);
        animalRepresentation.speed = animalConf.animationSpeed;
        animalRepresentation.gameObject.transform.localScale = new Vector3(animalConf.animalSize, animalConf.animalSize);

    }

    /// <summary>
    /// A type outside the four cases leaves the current controller in place.
    /// </summary>
    private void SetProperAnimation(AnimalType animal)
    {
        switch(animal)
        {
            case AnimalType.COW:
                animalRepresentation.runtimeAnimatorController = cowAnimation;
                break;
            case AnimalType.PIG:
                animalRepresentation.runtimeAnimatorController = pigAnimation;
                break;
            case AnimalType.CHICKEN:
                animalRepresentation.runtimeAnimatorController = chickenAnimation;
                break;
            case AnimalType.DUCK:
                animalRepresentation.runtimeAnimatorController = duckAnimation;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Subscriptions made here are removed in OnDestroy.
    /// </summary>
    void Start()
    {
        Singleton.GameManager.OnGameOver += GameManager_OnGameOver;
        Singleton.GuiManager.SummaryPopup.OnPopupShowed += SummaryPopup_OnPopupShowed;
    }

    /// <summary>
    /// When the summary popup appears, this destroys whichever path objects are attached to the
    /// animal.
    /// </summary>
    private void SummaryPopup_OnPopupShowed()
    {
        if(activeLine != null)
        {
            DeleteLine();
        }
        if(activeSpline != null)
        {
            DeleteSpline();
        }
    }

    void OnDestroy()
    {        
        if (activeLine != null)
        {
            DeleteLine();
        }

        if (activeSpline != null)
        {
            DeleteSpline();
        }

        // Unsubscribes only while the singleton is still valid, because during teardown it may
        // already be invalid.
        if (Singleton.IsValid)
        {
            Singleton.GameManager.OnGameOver -= GameManager_OnGameOver;
            Singleton.GuiManager.SummaryPopup.OnPopupShowed -= SummaryPopup_OnPopupShowed;
        }
        
    }


    /// <summary>
    /// true freezes the animator and stops FixedUpdate. false resumes the animator at speed 1, not
    /// the configured animationSpeed.
    /// </summary>
    private void GameManager_OnGameOver(bool gameOver)
    {
        if (animalRepresentation != null && gameOver)
        {
            animalRepresentation.speed = 0;
        }
        else if (animalRepresentation != null && !gameOver)
        {
            animalRepresentation.speed = 1;
        }
        _bAlive = !gameOver;
    }

    void FixedUpdate()
    {          
        if (_bAlive)
        {            
            if (activeSpline != null)
            {                         
                // While points remain, moves toward the current point by at most step. It also
                // pins the renderer's last position to the animal, so the drawn trail ends where
                // the animal stands.
                if (activeSplinePoints.Count - 1 >= iterator)
                {
                    Vector3 pointToMove =  activeSplinePoints[iterator];
                    transform.position = Vector3.MoveTowards(transform.position, pointToMove, step);
                    activeSpline.lineRenderer.SetPosition(activeSpline.lineRenderer.positionCount - 1, new Vector3(transform.position.x, transform.position.y, 0.0f));
                    float distance = Vector2.Distance(pointToMove, transform.position);

                    // A point within 0.1 units counts as reached. The renderer then shrinks so
                    // passed points vanish; for example, 20 spline points with iterator 5 leave 15
                    // positions.
                    if (distance <= 0.1f)
                    {
                        ++iterator;
                        activeSpline.lineRenderer.positionCount = activeSpline.GetSplinePoints().Count - iterator;

                        // Starts the fade and resize when exactly three points remain on a spline
                        // that ends at meta, so the effect plays before the animal arrives.
                        if (activeSpline.IsSplineEndWithMeta() && activeSplinePoints.Count == iterator + 3)
                        {
                            animalRepresentation.gameObject.GetComponent<SpriteAlphaFader>().Hide(0.5f);
                            animalRepresentation.gameObject.GetComponent<ResizeBehaviour>().StartResizing();
                        }
                    }
                    else
                    {
                        // The heading and facing are updated only while the point is still out of
                        // reach.
                        directionVector = (pointToMove - transform.position).normalized;
                        ChangeAnimation(pointToMove);
                    }
                }
                else if (activeSpline.IsSplineEndWithMeta())
                {
                    // All points are used and the spline ends at meta, so this spawns the reach
                    // effect for 2 seconds, plays the sound, adds this animal's points and
                    // destroys both the animal and the spline.
                    GameObject animation = Instantiate(metaReachAnimation);
                    animation.transform.position = transform.position;
                    Destroy(animation, 2.0f);
                    SoundManager.PlaySFX("Nice_sound", false, 0.0f, float.MaxValue, float.MaxValue, new Vector3());
                    Singleton.GameManager.AddScore(points);
                    Destroy(gameObject);
                    DeleteSpline();
                }
                else
                {
                    // The spline is used up without meta, so it is removed. Later steps walk
                    // freely along the last heading.
                    DeleteSpline();
                }

            }
            else if(activeLine != null)
            {                
                // Targets control points up to, but not including, the last one. Once iterator
                // reaches count-1, the animal stands still while the line exists.
                if (activeLine.GetControlPointsCount() > 0)
                {
                    if (activeLine.GetControlPointsCount()-1 > iterator)
                    {
                        Vector3 pointToMove = activeLine.GetControlPoint(iterator);
                        transform.position = Vector3.MoveTowards(transform.position, pointToMove, step);
                        float distance = Vector2.Distance(pointToMove, transform.position);                        

                        if (distance <= 0.1f)
                        {
                            ++iterator;
                        }
                        else
                        {
                            directionVector = (pointToMove - transform.position).normalized;
                            ChangeAnimation(pointToMove);
                        }
                    }                    
                }
                else
                {
                    // A line with no control points is destroyed and dropped.
                    activeLine.DestroyLine();
                    activeLine = null;
                }
               
            }
            else
            {
                // Aims one directionVector ahead of the current position; MoveTowards limits the
                // actual move to step.
                Vector2 destinationPos = transform.position.ToVector2() + directionVector;
                transform.position = Vector3.MoveTowards(transform.position, destinationPos, step);
                ChangeAnimation(destinationPos);
            }
            // Runs after whichever movement branch was taken.
            DetectFatalCollision();
        }
    }

    public void SetDirection(Vector2 dir)
    {
        directionVector = dir;
    }

    /// <summary>
    /// Uses two radii. Any other animal inside alarmRadius turns the alarm on, and each one whose
    /// centre is closer than collisionRadius is reported to the game manager on every step.
    /// </summary>
    void DetectFatalCollision()
    {
        // Includes both layers, so free-walking and path-following animals detect each other.
        int layerMask = (1 << LayerMask.NameToLayer("Animal") | 1 << LayerMask.NameToLayer("PathAnimal"));
        // Sprawdzenie kolizji ze zwierzakami znajdującymi sie dookola
        Collider2D[] col = Physics2D.OverlapCircleAll(transform.position, alarmRadius, layerMask);

        bool isAnyAnimalInRadius = false;
        foreach (Collider2D c in col)
        {
            if (c.gameObject != this.gameObject)
            {
                isAnyAnimalInRadius = true;
                // Gdy dystans pomiedzy dowolnym zwierzakiem a tym kontrolowanym jest mniejszy niz odleglosc kolizji
                if (Vector2.Distance(c.gameObject.transform.position, this.gameObject.transform.position) < collisionRadius)
                {
                    Singleton.GameManager.DeadlyCollisionOccured(this, c.gameObject.GetComponent<Animal>());
                }
            }
        }

        SetAlarm(isAnyAnimalInRadius);
    }

    /// <summary>
    /// Acts only when the state changes. The same sound plays whether the alarm turns on or off,
    /// and the alarm sprite fades in or out to match.
    /// </summary>
    void SetAlarm(bool state)
    {
        if (state != _bAlarmState)
        {
            _bAlarmState = state;
        }
        else
        {
            return;
        }

        SoundManager.PlaySFX("Collision_detected", false, 0.0f, float.MaxValue, float.MaxValue, new Vector3());

        if (_bAlarmState)
        {
            alarm.GetComponent<SpriteAlphaFader>().Show(SpriteAlphaFader.STANDARD_FADE_TIME);
        }
        else
        {
            alarm.GetComponent<SpriteAlphaFader>().Hide(SpriteAlphaFader.STANDARD_FADE_TIME);
        }

    }

    public Color GetAnimalColor()
    {
        return animalColor;
    }

    /// <summary>
    /// Destroys any previous line through DestroyLine and removes any spline. It then restarts at
    /// control point 0 and registers this animal as the new line's owner.
    /// </summary>
    public void SetLine(Line newLine)
    {
        if (activeLine != null)
        {
            activeLine.DestroyLine();
            activeLine = null;
        }

        if (activeSpline != null)
            DeleteSpline();

        iterator = 0;
        activeLine = newLine;
        activeLine.SetOwner(this);
    }

    /// <summary>
    /// Hides the selection marker, deletes the old spline and only hides the old line.
    /// CalculateContinuity receives the previous iterator, and its result sets both the start index
    /// and the renderer length. The PathAnimal layer is set while the spline is active.
    /// </summary>
    public void SetSpline(CatmullRomSpline spline)
    {
        selectedIndicator.GetComponent<SpriteAlphaFader>().Hide(SpriteAlphaFader.STANDARD_FADE_TIME);
        if (activeSpline != null)
        {
            DeleteSpline();
        }

        if (activeLine != null)
        {
            activeLine.HideLine();
            activeLine = null;
        }
        activeSplinePoints = spline.GetSplinePoints();

        iterator = spline.GetComponent<CatmullRomSpline>().CalculateContinuity(iterator);

        spline.lineRenderer.positionCount = spline.GetSplinePoints().Count - iterator;
        activeSpline = spline;
        gameObject.layer = LayerMask.NameToLayer("PathAnimal");
    }

    public void SelectAnimal()
    {
        selectedIndicator.GetComponent<SpriteAlphaFader>().Show(SpriteAlphaFader.STANDARD_FADE_TIME);
        Singleton.SoundManagerValvatix.PlayAnimalSelectedSound(animalType);
    }

    public AnimalType GetAnimalType()
    {
        return animalType;
    }

    /// <summary>
    /// Callers check activeSpline first, because a null spline would throw here. This restores the
    /// Animal layer that SetSpline changed.
    /// </summary>
    public void DeleteSpline()
    {
        gameObject.layer = LayerMask.NameToLayer("Animal");
        Destroy(activeSpline.gameObject);
        activeSpline = null;
    }

    /// <summary>
    /// Callers check activeLine first. Unlike SetLine, this destroys the whole line object
    /// directly.
    /// </summary>
    public void DeleteLine()
    {
        Destroy(activeLine.gameObject);
        activeLine = null;
    }

    /// <summary>
    /// Stops movement, removes both paths, starts the pulse on the sprite and destroys the animal
    /// after deleteDelay seconds.
    /// </summary>
    public void OnFatalCollision(float deleteDelay)
    {
        _bAlive = false;

        if (activeLine != null)
            DeleteLine();

        if (activeSpline != null)
            DeleteSpline();

        animalRepresentation.gameObject.GetComponent<PulseBehaviour>().EnablePulsing(true);

        Destroy(gameObject, deleteDelay);
    }

    /// <summary>
    /// Reflects the heading about the first contact's normal; for example, heading (1,0) against
    /// normal (-1,0) becomes (-1,0).
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (ignoreSpawnCollision)
            return;

        SetDirection(Vector2.Reflect(directionVector, collision.contacts[0].normal));
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        ignoreSpawnCollision = false;
    }

    /// <summary>
    /// Picks one of six 60-degree sectors from the heading to nextPoint; for example, (0,1) gives
    /// 90 and Up, and (1,-1) gives 315 and DownRight. A target at the animal's own position
    /// normalizes to zero, and Atan2(0,0) is 0, which selects UpRight.
    /// </summary>
    private void ChangeAnimation(Vector3 nextPoint)
    {
        if(animalRepresentation == null)
        {
            return;
        }
        Vector3 nextDirection = (nextPoint - transform.position).normalized;
        float angle = CountAngle(nextDirection);


        if (angle >= 0 && angle < 60)
        {
            animalRepresentation.SetTrigger(DirectionToAnimation(Direction.UP_RIGHT));
        }
        else if (angle >= 60 && angle < 120)
        {
            animalRepresentation.SetTrigger(DirectionToAnimation(Direction.UP));
        }
        else if (angle >= 120 && angle < 180)
        {
            animalRepresentation.SetTrigger(DirectionToAnimation(Direction.UP_LEFT));
        }
        else if (angle >= 180 && angle < 240)
        {
            animalRepresentation.SetTrigger(DirectionToAnimation(Direction.DOWN_LEFT));
        }
        else if (angle >= 240 && angle < 300)
        {
            animalRepresentation.SetTrigger(DirectionToAnimation(Direction.DOWN));
        }
        else if(angle >= 300 && angle < 360)
        {
            animalRepresentation.SetTrigger(DirectionToAnimation(Direction.DOWN_RIGHT));
        }
    
    }

    /// <summary>
    /// Shifts the Atan2 result from (-180, 180] into [0, 360); for example, (0,-1) gives -90, which
    /// becomes 270.
    /// </summary>
    public float CountAngle(Vector2 direction)
    {
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        if (angle < 0f)
        {
            angle += 360f;
        }
        return angle;
    }

    /// <summary>
    /// Returns the Animator trigger names used by ChangeAnimation. The default case is reached only
    /// for values outside the enum.
    /// </summary>
    private string DirectionToAnimation(Direction dir)
    {
        switch(dir)
        {
            case Direction.UP:
                return "Up";
            case Direction.DOWN:
                return "Down";
            case Direction.UP_LEFT:
                return "UpLeft";
            case Direction.UP_RIGHT:
                return "UpRight";
            case Direction.DOWN_LEFT:
                return "DownLeft";
            case Direction.DOWN_RIGHT:
                return "DownRight";
            default:
                return "DownLeft";
        }
    }
}
