/*
 * Test script. Pressing S calls StopAll on the linked CoroTest, which cancels its running
 * coroutines.
 */
using UnityEngine;

public class Test2 : MonoBehaviour {

	public CoroTest test;
	
// Use this for initialization
	void Start () {
	    
	}
	    
// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.S))
            {
	        test.StopAll();
	    }
	}
	}
