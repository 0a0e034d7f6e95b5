/*
 * Declares a MonoBehaviour whose Start and Update hooks are empty.
 */
using UnityEngine;

public class AlarmCollision : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
