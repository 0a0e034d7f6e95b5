/*
 * Drifts a cloud sprite in a fixed direction. When it leaves the CloudManager's bounds, it fades
 * out, moves to the mirrored spot clamped back into bounds, and fades in with a new random size,
 * rotation and speed. Init must run first, since Update does nothing until then. A game-over event
 * stops the cloud, and the reverse event gives it a fresh random speed.
 */
using UnityEngine;

public class MoveingCloud : MonoBehaviour {

    #region Private_Variables

    private bool _inited;

    private Vector3 _directionNormalized = Vector3.zero;
    private float _speed;
    
    private CloudManager _manager;

    private float _minSize;
    private float _maxSize;
    
    private float _minSpeed;
    private float _maxSpeed;

    private bool _relocationLock;

    #endregion

    void Awake()
    {
        Singleton.GameManager.OnGameOver += GameManager_OnGameOver;
    }

    /// <summary>
    /// If this fires before Init, the speed range is still zero, so the cloud gets speed 0.
    /// </summary>
    private void GameManager_OnGameOver(bool gameOver)
    {
        if (gameOver == true)
            _speed = 0;
        else
            _speed = Random.Range(_minSpeed, _maxSpeed);

    }

    void OnDestroy()
    {
        Singleton.GameManager.OnGameOver -= GameManager_OnGameOver;
    }

    #region Public_Methods

    public void Init(Vector3 dirNorm, float minSpeed, float maxSpeed, float minSize, float maxSize)
    {
        _manager = GetComponentInParent<CloudManager>();
        _directionNormalized = dirNorm;

        _minSize = minSize;
        _maxSize = maxSize;

        _minSpeed = minSpeed;
        _maxSpeed = maxSpeed;

        Randomize();

        _inited = true;
    }
    #endregion

    #region Private_Methods

    private void Update()
    {
        if (_inited == true)
        {
            if (_manager.IsPointsInBounds(transform.position) == false && _relocationLock == false )
            {
                // The lock stops this branch from subscribing and hiding again on every frame of
                // the 0.4 second fade; meanwhile the else branch keeps moving the cloud.
                _relocationLock = true;
                transform.GetComponentInChildren<SpriteAlphaFader>().OnHideComplete += MoveToNewLocationAndShow;
                
                transform.GetComponentInChildren<SpriteAlphaFader>().Hide(0.4f);
            }
            else
                transform.position += _directionNormalized * _speed * Time.deltaTime;
        }
    }

    private void MoveToNewLocationAndShow()
    {
        // Unsubscribes first so that the next hide, which subscribes again, does not call this
        // twice.
        transform.GetComponentInChildren<SpriteAlphaFader>().OnHideComplete -= MoveToNewLocationAndShow;

        Randomize();

        // Mirrors the position through the origin while keeping depth, so (12, -3, 5) becomes
        // (-12, 3, 5), then GetClosestPoint pulls it back into bounds.
        transform.position = new Vector3(-transform.position.x, -transform.position.y, transform.position.z);
        transform.position = _manager.GetClosestPoint(transform.position);        

        transform.GetComponentInChildren<SpriteAlphaFader>().Show(0.4f);

        _relocationLock = false;
    }

    private void Randomize()
    {
        GameObject spriteGO = GetComponentInChildren<SpriteRenderer>().gameObject;

        // SIZE
        float size = Random.Range(_minSize, _maxSize);
        spriteGO.transform.localScale = new Vector3(size, size, 1);

        // ROTATION
        spriteGO.transform.rotation = Quaternion.AngleAxis(Random.Range(-180f, 180f), Vector3.forward);

        // SPEED
        _speed = Random.Range(_minSpeed, _maxSpeed);
    }

    #endregion
}
