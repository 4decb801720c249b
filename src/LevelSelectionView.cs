using UnityEngine;

public class LevelSelectionView : BaseView
{
	/// <summary>
	/// The level item_ game object.
	/// </summary>
	public GameObject levelItem_GameObject;

	/// <summary>
	/// The level item parent.
	/// </summary>
	public Transform levelItemParent;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		SetLevelItems ();
	}

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        FirebaseManager.onZoneDataReceived += FirebaseManager_onZoneDataReceived;
    }

    /// <summary>
    /// Firebases the root_on zone data received.
    /// </summary>
    /// <param name="zones">Zones.</param>
    private void FirebaseManager_onZoneDataReceived(System.Collections.Generic.List<Zone> zones)
    {
        for(int i = 0; i < zones.Count; i++)
        {
            GameObject o = Instantiate(levelItem_GameObject);
            o.transform.parent = levelItemParent;
            o.transform.localScale = Vector3.one;
            o.GetComponent<ZoneItemView>().Init(i);
            o.SetActive(true);
        }
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        FirebaseManager.onZoneDataReceived -= FirebaseManager_onZoneDataReceived;
    }

    public void OnValuesChange(int playerID)
	{
		GameManager.Instance.pType = (PlayerType)playerID;
	}

	/// <summary>
	/// Sets the level items.
	/// </summary>
	private void SetLevelItems()
	{
		for(int i = 0; i < LevelManager.Instance.totalLevels; i++)
		{
			GameObject obj = Instantiate (levelItem_GameObject);
			obj.transform.parent = levelItemParent;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<LevelItemView> ().InitItem (i);
			obj.SetActive (true);
		}
	}

	/// <summary>
	/// Raises the select level event.
	/// </summary>
	/// <param name="index">Index.</param>
	public void OnSelectLevel(int index)
	{
		LevelManager.Instance.StartLevel (index);
	}
}
