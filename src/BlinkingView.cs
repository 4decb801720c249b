/*
 * Blinks an image for a given number of seconds by fading its alpha in a loop, activating its own
 * object to do so. Any game start, game stop or level over event deactivates the object, which
 * also ends the blink.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BlinkingView : MonoBehaviour
{
    public Image blinkImage;

    void OnEnable()
    {
        GameManager.onGameStart += GameManager_onGameStart;

        GameManager.onGameStop += GameManager_onGameStop;

        LevelManager.onLevelOver += LevelManager_onLevelOver;
    }

    void LevelManager_onLevelOver(bool isSuccess)
    {
        StopBlinking();
    }

    void GameManager_onGameStop(bool itsTie, int winnerViewID)
    {
        StopBlinking();
    }

    void GameManager_onGameStart()
    {
        StopBlinking();
    }

    void OnDisable()
    {
        GameManager.onGameStart -= GameManager_onGameStart;

        GameManager.onGameStop -= GameManager_onGameStop;

        LevelManager.onLevelOver -= LevelManager_onLevelOver;
    }

    public void StartBlinking(int seconds)
    {
        gameObject.SetActive(true);

        // Started by method name with seconds as the only argument, passed as the float that
        // Blink takes.
        StartCoroutine("Blink", (float)seconds);
    }

    IEnumerator Blink(float time)
    {
        blinkImage.enabled = true;

        // Each pass lasts about two seconds: alpha goes 0 to 1 over 1 second, holds for 0.5
        // seconds, then goes 1 to 0 over 0.5 seconds, so 2 is subtracted. For example, 5 seconds
        // runs passes at 5, 3 and 1, so the blink lasts about 6 seconds.
        while (time > 0)
        {

            yield return StartCoroutine(FadeInOutAlpha(1, 0, 1));
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(FadeInOutAlpha(0.5f, 1, 0));

            time -= 2;
        }

        blinkImage.enabled = false;
    }

   
    IEnumerator FadeInOutAlpha(float time, float from, float to)
    {
        float i = 0.0f;
        float rate = 1.0f / time;

        Color color = blinkImage.color;

        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;

            color.a = Mathf.Lerp(from, to, i);

            blinkImage.color = color;

            yield return 0;
        }
    }

    public void StopBlinking()
    {
        // Deactivating the object also stops all coroutines on this component, so any running
        // blink ends here.
        gameObject.SetActive(false);
    }
}
