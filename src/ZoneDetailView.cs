/*
 * Start and Update have no body, so attaching this component changes nothing.
 */
using UnityEngine;

public class ZoneDetailView : MonoBehaviour {

  void Start () {
	   
	}
	
	void Update () {
	
	}
}
