/*
 * Runs a higher-or-lower number game. A choice starts a coroutine that shuffles random numbers on
 * screen for one or two seconds, then draws the final number. CheckForAnswer compares it with the
 * number from the previous round and logs whether the guess was right. The drawn number becomes
 * the reference for the next round.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpSideDown : MonoBehaviour
{
    public int maxNumber;
    public Text textNumber;
    public List<Reward> rewards;

    private int number;
    private bool isGenerating;
    /// <summary>
    /// Starts at 0, so in the first round any drawn number (at least 1) counts as higher.
    /// </summary>
    private int previousNumber;
    private int selectionID;
    private int winCounter;

    public void OnChoiceSelection(int choiceID)
    {
        // -1 guesses lower, 0 guesses equal and 1 guesses higher than the previous number.
        selectionID = choiceID;
        
            // GetRandomNumber(1, 3) excludes 3, so the shuffle lasts 1 or 2 seconds.
            StartCoroutine(GenerateRandomNumber(GetRandomNumber(1, 3)));

    }

    int GetRandomNumber(int min, int max)
    {
        // Integer Random.Range excludes max, hence the maxNumber + 1 calls below to include
        // maxNumber.
        return Random.Range(min, max);
    }

    void CheckForAnswer()
    {
        winCounter++;
        if (number < previousNumber && selectionID == -1)
        {
            Debug.Log("True");
        }
        else if (number == previousNumber && selectionID == 0)
        {
            Debug.Log("True");
        }
        else if (number > previousNumber && selectionID == 1)
        {
            Debug.Log("True");
        }
        else
        {
            Debug.Log("False");
        }
    }

    IEnumerator GenerateRandomNumber(float time)
    {
        float i = 0.0f;

        while (i < 1.0f)
        {
            // Progress advances by the frame time over the duration, so the shuffle ends after
            // about time seconds whatever the frame rate.
            i += Time.deltaTime / time;
            textNumber.text = GetRandomNumber(1, maxNumber + 1).ToString();
            yield return 0;
        }

        number = GetRandomNumber(1, maxNumber + 1);
        textNumber.text = number.ToString();
        CheckForAnswer();
        // Updated only after the comparison, so CheckForAnswer sees the previous round's number.
        previousNumber = number;
    }
}
