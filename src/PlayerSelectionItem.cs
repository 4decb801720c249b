/*
 * Shows one selectable character card with its sprite, special power name and a lock for its slot.
 * Unlocking spends souls and sets PlayerSelectionView.CharacterSlots to this card's slot. The
 * static onSlotUpdate event then lets every enabled card hide its lock if its slot number is at or
 * below that value.
 */
using UnityEngine;
using Bomberman;
using UnityEngine.UI;

public class PlayerSelectionItem : MonoBehaviour
{
    public int characterID;
    public PlayerSelectionView view;
    public GameObject playerSelectedImage;
    public Image playerSprite;
    public Text powerName;
    public int slotID;
    public GameObject playerLock;
    public Text slotPriceText;
    public Text slotInfoText;
    public delegate void OnSlotUpdate();
    /// <summary>
    /// Static, so one raise reaches all enabled cards; each card subscribes in OnEnable and
    /// unsubscribes in OnDisable.
    /// </summary>
    public static event OnSlotUpdate onSlotUpdate;

    public static void RaiseOnSlotUpdate()
    {
        if (onSlotUpdate != null)
        {
            onSlotUpdate();
        }
    }

    public void Initialize()
    {
        // The sprite is set only when an animation config exists for the character.
        if (AnimationManager.Instance.GetPlayerAnimConfig((PlayerType)characterID) != null)
            playerSprite.sprite = AnimationManager.Instance.GetPlayerAnimConfig((PlayerType)characterID).forwardSidesSprites[0];

        Debug.Log("ID : " + (PlayerType)characterID);

        powerName.text = string.Empty + GameManager.Instance.GetSpecialPowerConfig((PlayerType)characterID).powerName;
    }

    void OnEnable()
    {
        onSlotUpdate += PlayerSelectionItem_onSlotUpdate;
    }

    void PlayerSelectionItem_onSlotUpdate()
    {
        // E.g. once CharacterSlots is set to 4, the cards with slots 3 and 4 both lose their lock.
        if (playerLock.activeSelf && (slotID <= PlayerSelectionView.CharacterSlots))
        {
            playerLock.SetActive(false);
        }

        //log
        if (slotID == PlayerSelectionView.CharacterSlots)
            AnalyticsManager.Instance.LogEvent("SlotUnlocked", string.Empty + PlayerSelectionView.CharacterSlots, string.Empty + PlayerSelectionView.CharacterSlots, 1);
    }

    void OnDisable()
    {
        onSlotUpdate -= PlayerSelectionItem_onSlotUpdate;
    }

    public void OnPlayerSelect()
    {
        view.OnPlayerSelect(characterID);
    }

    public void OnUnlockSlot()
    {
        // The price comes from the view's slotPrices at this slot's index. CharacterSlots is set
        // to slotID rather than incremented, so unlocking a higher slot also unlocks every lower
        // one.
        if (view.slotPrices[slotID] <= DataManager.NoOfSouls)
        {
            PlayerSelectionView.CharacterSlots = slotID;
            DataManager.NoOfSouls -= view.slotPrices[slotID];
            RaiseOnSlotUpdate();
        }
        else
        {
            GUIManager.Instance.messageView.ShowView("Sorry ! Not Enough Souls");
        }
    }


}
