/*
 * Test script. Pressing A starts a coroutine that logs after 0.2 seconds. StopAll cancels every
 * coroutine this component is running, including ones still waiting.
 */
using UnityEngine;
using System.Collections;

public class CoroTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
        if(Input.GetKeyDown(KeyCode.A))
        {
            StartCoroutine(WaitAndLogRun());
        }
	}

    public void StopAll()
    {
        StopAllCoroutines();

        Debug.Log("Stop");
    }

    private IEnumerator WaitAndLogRun()
    {
      
            yield return new WaitForSeconds(0.2f);

            Debug.Log("Run");
      
    }

}
