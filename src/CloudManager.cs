/*
 * Fills an area around the camera with clouds each time a scene finishes loading, and keeps that
 * area so other code can test or clamp points against it. Each cloud gets a random sprite and
 * position. All clouds share one random direction, which is passed to each MoveingCloud with the
 * speed and size ranges.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudManager : MonoBehaviour
{
    public GameObject emptyCloudprefab;    

    public float cloudsCount;

    public float minSize;
    public float maxSize;

    public float minSpeed;
    public float maxSpeed;

    public List<Sprite> cloudsSpriteList = new List<Sprite> {};

    Bounds visibleArea = new Bounds ();

    void Awake()
    {        
        // Subscribed in Awake and removed in OnDestroy; removing a new delegate instance works
        // because delegates compare by target and method.
        Singleton.ScenesManager.OnSceneLoad += new ScenesManager.LevelStateCallback(ScenesManager_OnSceneLoad);
    }


    void OnDestroy()
    {
        if (Singleton.IsValid)
        {
            Singleton.ScenesManager.OnSceneLoad -= new ScenesManager.LevelStateCallback(ScenesManager_OnSceneLoad);
        }
    }

    void ScenesManager_OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
    {
        //Generate clouds
        if(phase == ScenesManager.LevelStatePhase.END)
        {            
            //find out visible area                        

            float leftX = Camera.main.ViewportToWorldPoint(new Vector3(-0.25f, -0.25f, 0)).x;
            // Viewport coordinates from -0.25 to 1.25 extend the view by a quarter on every side,
            // so a view 10 units wide yields 15.
            float rightX = Camera.main.ViewportToWorldPoint(new Vector3(1.25f, 1.25f, 0)).x;

            float bottomY = Camera.main.ViewportToWorldPoint(new Vector3(-0.25f, -0.25f, 0)).y;
            float topY = Camera.main.ViewportToWorldPoint(new Vector3(1.25f, 1.25f, 0)).y;

            Vector3 moveVector = Random.insideUnitCircle.normalized;

            // Centred on the camera, with a fixed depth of 20, so points within 10 units of the
            // camera's z count as inside.
            visibleArea = new Bounds(Camera.main.gameObject.transform.position, new Vector3(rightX - leftX, topY - bottomY, 20));
                        
     
            // cloudsCount is a float, so a value like 2.5 still creates three clouds (i = 0, 1,
            // 2).
            for (int i = 0; i < cloudsCount; ++i)
            {
                GameObject cloud = GameObject.Instantiate(emptyCloudprefab);
                cloud.transform.SetParent(transform);
                cloud.name = "cloud_" + i;

                GameObject child = cloud.GetComponentInChildren<SpriteRenderer> ().gameObject;
                // The int overload of Random.Range excludes its upper end, so any sprite can be
                // picked; the list must hold at least one.
                child.GetComponentInChildren<SpriteRenderer> ().sprite = cloudsSpriteList [Random.Range (0, cloudsSpriteList.Count)];

                cloud.transform.position = new Vector3(Random.Range(leftX, rightX), Random.Range(bottomY, topY), 0);

                cloud.GetComponent<MoveingCloud>().Init(moveVector, minSpeed, maxSpeed, minSize, maxSize);

            }

        }
    }


    public bool IsPointsInBounds(Vector3 point)
    {
        return visibleArea.Contains (point);
    }


    public Vector3 GetClosestPoint(Vector3 point)
    {
        return visibleArea.ClosestPoint (point);
    }



}
