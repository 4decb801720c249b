/*
 * Keeps the player's reward capsules, with at most four level capsules in slots 0 to 3, and maps
 * each capsule type to its name, sprites and prefab. The capsule data lives in the player's
 * progress: ReadCapsuleData loads it from PlayerPrefs or creates an empty set, and the slot
 * queries then scan its list. Static events let other scripts announce added capsules, a capsule
 * to unlock, or general changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class CapsuleManager : MonoBehaviour 
{
    public static CapsuleManager Instance;

    #region Capsule Callbacks
    public delegate void OnCapsuleAdd(PlayerCapsule capsule);
	public static event OnCapsuleAdd onCapsuleAdd;
	/// <summary>
	/// The null check lets a raise with no subscribers do nothing instead of throwing.
	/// </summary>
	public static void RaiseOnCapsuleAdd(PlayerCapsule capsule)
	{
		if (onCapsuleAdd != null)
		{
			onCapsuleAdd(capsule);
		}
	}

    public delegate void MakeCapsuleToUnlock();
	public static event MakeCapsuleToUnlock onCapsuleToUnlock;
	public static void RaiseOnMakeCapsuleToUnlock()
	{
		if (onCapsuleToUnlock != null)
		{
			onCapsuleToUnlock();
		}
	}

	public delegate void OnCapsuleUpdates();
	public static event OnCapsuleUpdates onCapsuleUpdates;
	public static void RaiseOnCapsuleUpdates()
	{
		if (onCapsuleUpdates != null)
		{
			onCapsuleUpdates();
		}
	}
    #endregion

    [SerializeField]
	public CapsuleViewData[] capsuleViewData;


	void Awake()
	{
		Instance = this;
	}

	//Gets And Sets  the Player  Capsule Data
	public PlayerCapsuleData PlayerCapsuleData
	{
		// There is no backing field: reads and writes go straight to PlayerData's progress, so
		// that must exist before any capsule query.
		get { return PlayerData.Instance.PlayerProgress.PlayerCapsuleData; }
		set {PlayerData.Instance.PlayerProgress.PlayerCapsuleData = value; }
	}

	//Reads the Capsule Data From PlayerPrefs
	public void ReadCapsuleData()
	{
		string capsuleDataJson = PlayerPrefs.GetString ("CData", string.Empty);
		PlayerCapsuleData =JsonConvert.DeserializeObject <PlayerCapsuleData> (capsuleDataJson);
		//if no Data is stored then Sets Default Value and Writes it 
		if (PlayerCapsuleData == null) 
		{
			// When nothing is stored, an empty capsule list is created and saved at once, so later
			// queries always have a list to scan.
			PlayerCapsuleData = new PlayerCapsuleData ();
			PlayerCapsuleData.PlayerCurrentCapsules = new List<PlayerCapsule> ();
			WriteCapsuleData ();
		}
	}

	//Saves the Player Data through Firebase
	public void WriteCapsuleData()
    {
        // Saves through Firebase, not PlayerPrefs, so the local entry that ReadCapsuleData reads
        // is not written here.
        FirebaseManager.Instance.UpdatePlayerData();
    }

	//Checks is there any Empty Capsule Slot or Not
	public bool IsThereEmptyCapsuleSlot()
	{
		int capsuleCounts = 0;
		foreach (var capsule in PlayerCapsuleData.PlayerCurrentCapsules) 
		{
			if (capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_1 ||
				capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_2 ||
				capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_3 ||
				capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_4) 
			{
				capsuleCounts++;
			}
		}

		// Only level capsules count toward the four slots, other capsule types never fill them,
		// and the answer is false only at exactly four.
		if (capsuleCounts == 4) 
		{
			return false;
		}
		return true;
	}

	//Checks Is the  Slot is Used or Not
	public bool IsSlotUsed(int slot)
	{
		foreach (var capsule in PlayerCapsuleData.PlayerCurrentCapsules) 
		{
			if (capsule.CapsuleSlot == slot) 
			{
				return true;
			}
		}
		return false;
	}

	//Checks is There Any Capsule in Progress or Not
	public bool IsAnyCapsuleInProgress()
	{
		foreach (var capsule in PlayerCapsuleData.PlayerCurrentCapsules) 
		{
			if (capsule.CapsuleStatus == CapsuleStatus.IN_PROGRESS) 
			{
				return true;
			}
		}
		return false;
	}

	//Gets Next Empty slot to keep Capsules
	public int GetNextEmptySlot()
	{
		// Returns the lowest free slot from 0 to 3, for example 2 when slots 0, 1 and 3 are taken,
		// or -1 when all four are used.
		for (int i = 0; i < 4; i++) 
		{
			if (!IsSlotUsed (i)) 
			{
				return i;
			}
		}
		return -1;
	}


	//Get Only Level Capsule 
	public List<PlayerCapsule> GetLevelCapsules()
	{
		List<PlayerCapsule> list = new List<PlayerCapsule> ();
		foreach (var capsule in PlayerCapsuleData.PlayerCurrentCapsules) 
		{
			if (capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_1 ||
				capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_2 ||
				capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_3 ||
				capsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_4) 
			{
				list.Add (capsule);
			}
		}
		return list;
	}

	//Gets Capsule Opening  Time in Minutes
	public int GetCapsuleOpenTimeInMinutes(CapsuleType type)
	{
		if (GlobalConfig.Instance.CapsuleData.Capsules.ContainsKey (type)) 
		{
			// UnlockTime is divided by 60 and truncated to whole minutes, so 5400 gives 90 and 150
			// gives 2; types with no config give 0.
			return (int) (GlobalConfig.Instance.CapsuleData.Capsules [type].UnlockTime/60);
		}
		return 0;
	}

	//Gets Capsule Background Sprite 
	public Sprite GetCapsuleBackgroundSprite(CapsuleType type)
	{
		// Each view lookup scans the Inspector array and returns the first entry of that type, or
		// null when none is set up.
		for(int i=0;i<capsuleViewData.Length;i++)
		{
			if(capsuleViewData[i].capsuleType == type)
			{
				return capsuleViewData[i].capsuleBGSprite;
			}
		}

		return null;
	}

	//Gets Capsule Sprite 
	public Sprite GetCapsuleSprite(CapsuleType type)
	{
		for(int i=0;i<capsuleViewData.Length;i++)
		{
			if(capsuleViewData[i].capsuleType == type)
			{
				return capsuleViewData[i].capsuleSprite;
			}
		}
		return null;
	}

	//Gets Capsule Name
	public string GetCapsuleName(CapsuleType type)
	{
		for(int i=0;i<capsuleViewData.Length;i++)
		{
			if(capsuleViewData[i].capsuleType == type)
			{
				return capsuleViewData[i].capsuleName;
			}
		}
		return null;
	}

	//Gets Capsule Prefab
	public GameObject GetCapsulePrefab(CapsuleType type)
	{
		for(int i=0;i<capsuleViewData.Length;i++)
		{
			if(capsuleViewData[i].capsuleType == type)
			{
				return capsuleViewData[i].capsulePrefab;
			}
		}
		return null;
	}
}

//Set Capsule Background and Capsule Prefab by editor
[System.Serializable]
public class CapsuleViewData
{
	public CapsuleType capsuleType;
	public string capsuleName;
	public Sprite capsuleBGSprite;
	public Sprite capsuleSprite;
	public GameObject capsulePrefab;
}
