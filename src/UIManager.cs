/*
 * Shows and hides the reverse power overlay and its timer in response to game events, subscribing
 * only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one held.
	/// </summary>
	public static UIManager Instance;				
	public Text[] nameLabels;
	public Text winText;
    public GameObject reversePowerUI;
    public GameObject reversePowerTimer;
    public PlayerNo pNo;
    void Awake() {
		Instance = this;
	}
	void OnEnable() {
		GameManager.onGameStop += GameManager_onGameStop;
        MultiPlayerGameManager.onReversePowerControl += OnReversePowerControlUpdate;
        ReversePowerUI.onReverseStartCounterAnimationOver += OnReverseStartAnimationOver;
    }
	void OnDisable() {
		GameManager.onGameStop -= GameManager_onGameStop;
        MultiPlayerGameManager.onReversePowerControl -= OnReversePowerControlUpdate;
        ReversePowerUI.onReverseStartCounterAnimationOver -= OnReverseStartAnimationOver;
    }


	void GameManager_onGameStop (bool itsTie, int winnerViewID) {
        // Both are hidden when the game stops, whatever the tie flag or winner.
        reversePowerTimer.SetActive(false);
        reversePowerUI.SetActive(false);
    }

    void OnReverseStartAnimationOver()
    {
        reversePowerTimer.SetActive(true);
    }

    /// <summary>
    /// The overlay appears for any player number; the timer waits until the start animation ends.
    /// </summary>
    void OnReversePowerControlUpdate(PlayerNo pNo)
    {
        reversePowerUI.SetActive(true);
    }
}
