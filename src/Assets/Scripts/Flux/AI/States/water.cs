/*
 * Defines a component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class water : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
