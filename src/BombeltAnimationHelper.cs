/*
 * Holds the animator off for delay seconds after each enable, then starts it; SetBehind and
 * SetForward switch the sprite's sorting order.
 */
using UnityEngine;

public class BombeltAnimationHelper : MonoBehaviour
{
	public SpriteRenderer thisRenderer;
	public Animator thisAnimator;
	public float delay;
	void OnEnable()
	{
		thisAnimator.enabled=false;
		Invoke ("SetAnimator",delay);
	}
	void OnDisable()
	{
		thisAnimator.enabled=false;
	}
	void SetAnimator()
	{
		thisAnimator.enabled=true;;
	}
	public void SetBehind()
	{
		thisRenderer.sortingOrder=-1;
	}
	public void SetForward() 
	{
		thisRenderer.sortingOrder=2;
	}
}
