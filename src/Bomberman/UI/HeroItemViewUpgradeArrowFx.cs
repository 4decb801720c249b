/*
 * Cycles through the objects array every 0.25 seconds from each enable, showing one object at a
 * time, then a step with all hidden.
 */
namespace Bomberman.UI
{
	using System.Collections;
	using UnityEngine;
	/****************************Attach with Hero Item Prefab***************************/
	/// <summary>
	/// Hero item view upgrade arrow fx.
	/// </summary>
	public class HeroItemViewUpgradeArrowFx : MonoBehaviour
	{
		public GameObject[] objects;
		public int indexToActive;
		
		void OnEnable()
		{
			StartCoroutine(DoFx());
		}

		void SetNextIndex()
		{
			// With 3 objects the index runs 0, 1, 2, 3, 0; at 3 no object matches, so all are
			// hidden.
			indexToActive = (indexToActive + 1) % (objects.Length + 1);
		}

		void ActiveObject(int index)
		{
			for(int i = 0; i < objects.Length; i++)
			{
				objects[i].SetActive(i == index);
			}
		}

		IEnumerator DoFx()
		{
			while(true)
			{
				ActiveObject(indexToActive);
				SetNextIndex();

				yield return new WaitForSeconds(0.25f);
			}
		}
	}
}
