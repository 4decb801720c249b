using UnityEngine;

namespace Bomberman.VFX
{
	public class VFXManager : MonoBehaviour
	{
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

			if( Input.GetKeyDown( KeyCode.E ) )
			{
			}
			if( Input.GetKeyDown( KeyCode.D ) )
			{
			}
		}
	}
}
