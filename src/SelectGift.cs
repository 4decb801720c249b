/*
 * Shows how many gift boxes are available when enabled, then on each tap awards prizes in list
 * order and switches the tapped box to the open sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Reward
{
    public RewardType rewardType;
    public RarityLevel rarityLevel;
    public int numberOfRewards;
    public Image rewardImage;
    public string description;
    [HideInInspector] public int rewardIndex;
}

public class SelectGift : MonoBehaviour
{
	public List<Reward> prize;
	public static SelectGift instance;
    public Sprite openBoxSprite;

    public Text prizeText;

    /// <summary>
    /// Counts the boxes opened so far and also serves as the index of the next prize to award.
    /// </summary>
    private int giftsOpened;

    private void OnEnable()
    {
        prizeText.text = "You have "+prize.Count+" gift boxes available. Click on Gift to open.";
    }

    public void OnOpenGift(Gift gift)
    {
        // Checked before the box's own flag, so once every prize is awarded even a closed box only
        // gets the all-opened message.
        if(prize.Count == giftsOpened){
            prizeText.text = "You have Opend all the available gifts.";
        }
        else if(!gift.isOpen){
        prizeText.text = "Congratulations....!!!! You Won "+ prize[giftsOpened].numberOfRewards+ " "+prize[giftsOpened].rewardType;
        gift.boxImage.sprite = openBoxSprite;
        gift.isOpen = true;
        giftsOpened++;
        }
        else{
            prizeText.text = "It's already open Choose some other gift.";
        }
    }

}
