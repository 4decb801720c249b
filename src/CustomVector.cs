/*
 * Serializable copy of a Vector3's x and y, converted back to a Vector3 with z set to zero, which
 * drops any depth.
 */
using UnityEngine;


[System.Serializable]
public struct CustomVector
{
    public float x,y;
	
	
	public CustomVector(Vector3 v)
	{
	    x = v.x;
		y = v.y;
	}
	
	public static Vector3 GetVector(CustomVector c)
	{
	    return new Vector3(c.x,c.y,0f); 
	}
	
	public static CustomVector GetCustomVector(Vector3 v)
	{
	    return new CustomVector(){ x = v.x,y=v.y }; 
	}
}
