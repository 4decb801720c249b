/*
 * Runs a prize wheel. Awake sorts the prize list into easy, medium and hard groups and records
 * each prize's slot index. SpinTheWheel rolls a rarity, picks a prize from that group and starts
 * doSpin toward the prize's slot angle. doSpin animates along a random curve, snaps to the final
 * angle, then shows the prize. isSpinning and the spin button's interactable flag block a second
 * spin while one is running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Bomberman.UI;

public class SpinWheel : MonoBehaviour
{

    public Transform wheel;
    /// <summary>
    /// Easing curves for the spin. One is chosen at random for each spin and evaluated from 0 to 1.
    /// </summary>
    public List<AnimationCurve> animationCurves;

    /// <summary>
    /// Wheel rotation between adjacent prize slots. Slot i ends at i times this angle.
    /// </summary>
    public float anglePerItem;

    public List<Reward> prize;

    public Image rewardedPriceImage;
    public Text rewardedPrizeName, rewardedPrizeDescription;
    public Button spinButton;
    bool isSpinning;
    Transform startAngle;
    int fullTurns;
    int itemNumber;
    int randomNumberForRewardRarity;
    Reward randomItem;
    List<Reward> easyReward = new List<Reward>();
    List<Reward> mediumReward = new List<Reward>();
    List<Reward> hardReward = new List<Reward>();

    void Awake()
    {
        for (int i = 0; i < prize.Count; i++)
        {
            if (prize[i].rarityLevel == RarityLevel.Easy)
            {
                easyReward.Add(prize[i]);
                // Stores the prize's position in the prize list, so a pick from a rarity group
                // maps back to its wheel slot.
                easyReward[easyReward.Count - 1].rewardIndex = i;
            }
            else if (prize[i].rarityLevel == RarityLevel.Medium)
            {
                mediumReward.Add(prize[i]);
                mediumReward[mediumReward.Count - 1].rewardIndex = i;
            }
            else if (prize[i].rarityLevel == RarityLevel.Hard)
            {
                hardReward.Add(prize[i]);
                hardReward[hardReward.Count - 1].rewardIndex = i;
            }
        }
    }

    void OnDisable()
    {
        // Disabling resets the wheel and clears the spin lock, so the wheel is usable again when
        // re-enabled.
        wheel.eulerAngles = Vector3.zero;
        isSpinning = false;
        spinButton.interactable = true;
    }

    public void SpinTheWheel()
    {
        Debug.Log("Spin Wheel" + isSpinning);
        if (!isSpinning)
        {
            spinButton.interactable = false;
            // Rolls 1 to 100. A roll of 100 gives hard (1%), 71 to 99 gives medium (29%) and 1 to
            // 70 gives easy (70%). A roll meant for an empty hard or medium group falls through to
            // easy.
            randomNumberForRewardRarity = Random.Range(1, 101);

            if (hardReward.Count > 0 && randomNumberForRewardRarity == 100)
            {
                randomItem = hardReward[Random.Range(0, hardReward.Count)];
            }
            else if (mediumReward.Count > 0 && randomNumberForRewardRarity > 70 && randomNumberForRewardRarity <= 99)
            {
                randomItem = mediumReward[Random.Range(0, mediumReward.Count)];
            }
            else
            {
                randomItem = easyReward[Random.Range(0, easyReward.Count)];
            }

            itemNumber = randomItem.rewardIndex;

            // Five to seven full turns over four to nine seconds. For example, 5 turns to slot 2
            // at 45° per slot targets 1800 + 90 = 1890°.
            fullTurns = Random.Range(5, 8);
            StartCoroutine(doSpin(Random.Range(4, 10), 360 * fullTurns + itemNumber * anglePerItem));
        }
    }

    void GiveRewardToTheUser(Reward wonReward)
    {
        spinButton.interactable = true;

        Debug.Log(wonReward.rewardType.ToString() + " " + wonReward.numberOfRewards);

        rewardedPrizeDescription.text = wonReward.description;
    }

    IEnumerator doSpin(float time, float maxAngle)
    {
        isSpinning = true;
        float timer = 0.0f;
        float startAngle = wheel.localEulerAngles.z;
        // The current angle is subtracted so the final absolute angle equals the target whatever
        // the start angle was.
        maxAngle -= startAngle;
        int animationCurveNumber = Random.Range(0, animationCurves.Count);

        while (timer < time)
        {
            //to calculate rotation
            float angle = animationCurves[animationCurveNumber].Evaluate(timer / time) * maxAngle;
            wheel.localEulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }

        // Snaps exactly onto the target after the loop, because the last frame's timer may stop
        // short of 1 on the curve.
        wheel.localEulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
        isSpinning = false;
        GiveRewardToTheUser(prize[itemNumber]);

    }

}
