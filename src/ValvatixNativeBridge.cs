/*
 * Keeps its GameObject alive across scene loads; OnMemoryWarning does nothing.
 */
using UnityEngine;

public class ValvatixNativeBridge : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        DontDestroyOnLoad(gameObject);
	}
	
    public void OnMemoryWarning()
    {
    }
}
