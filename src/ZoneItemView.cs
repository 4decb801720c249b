/*
 * Zone button that stores a zero-based zone ID, shows it one-based (0 as "1") and starts play from
 * that zone when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
public class ZoneItemView : MonoBehaviour {

	public int zoneID;
    public Text zoneIdText;

    public void Init(int zId) {
        zoneID = zId;
        zoneIdText.text = "" + (zoneID + 1);
    }

    public void OnZone() {
        LevelManager.Instance.PlayFromZone(zoneID);
    }
}
