/*
 * Base class for screens. It gives overridable Unity callbacks and shows or hides a view by
 * toggling its GameObject. Log prints with the object's name, but only when logView is set.
 */
using UnityEngine;

public class BaseView : MonoBehaviour 
{
	public bool logView=false;
	// Use this for initialization
	public virtual void Awake ()
	{
	
	}

	public virtual void Start ()
	{
	
	}

	public virtual void OnEnable()
	{}

	public virtual void OnDisable()
	{}

	public virtual void Update ()
	{
	
	}

	public void Log(string message)
	{
		if(logView)
		{
			Debug.Log (transform.name+" -> "+message);
		}
	}

	public virtual void ShowView()
	{
		gameObject.SetActive (true);
	}

	public virtual void ShowView(string message)
	{
		// This version ignores the message and only activates the object.
		gameObject.SetActive (true);
	}

	public virtual void HideView()
	{
		gameObject.SetActive (false);
	}
}
