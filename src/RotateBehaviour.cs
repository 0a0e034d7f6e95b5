/*
 * Spins the object each frame around the axes ticked in X, Y and Z, at speed degrees per second on
 * each axis, until Rotate(false) pauses it.
 */
using UnityEngine;

public class RotateBehaviour : MonoBehaviour
{


    public bool X;
    public bool Y;
    public bool Z = true;

    public float speed = 1f;

    Vector3 rotateVectror;

    bool rotate = true;
	// Use this for initialization
    void Start ()
    {
        // Built once in Start, so later axis changes are ignored and an earlier InverseRotation
        // call is overwritten.
        rotateVectror = new Vector3(0,0,0);
        if(X == true)
        {
            rotateVectror += new Vector3(1,0,0);
        }
        if(Y == true)
        {
            rotateVectror += new Vector3(0,1,0);
        }
        if(Z == true)
        {
            rotateVectror += new Vector3(0,0,1);
        }
	}

    public void Rotate(bool isRotate)
    {
        rotate = isRotate;
    }
	
	// Update is called once per frame
    void Update ()
    {
        if(rotate)
        {
            transform.Rotate(rotateVectror*speed*Time.deltaTime);
        }
	}

    public void InverseRotation()
    {
        rotateVectror *= -1;
    }
}
