/*
 * Makes the screen blink for viewers of another player's bomber and, for a local human bomber,
 * broadcasts a static event with the time and strength. Blinking stops on disposal, or on
 * destruction once a result is declared.
 */
using UnityEngine;

public class ScreenBlink : PowerMan {

    public delegate void OnScreenBlinkPower(float blinkingTime, float blinkingStrength);
    public static event OnScreenBlinkPower onScreenBlinkPower;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);

        // For User View
        if (!BomberMan.isMine)
        {
            // The cast truncates the time, so 7.9 seconds of power blinks for 7.
            GUIManager.Instance.blinkingView.StartBlinking((int)powerTime);
        }
        if (BomberMan.isMine && !BomberMan.isAIMan) 
        {
            RaiseOnScreenBlinkPower(powerTime, powerStrength);
        }
    }

    public void OnDestroy()
    {
        // Outside a declared result this does nothing.
        if (GameManager.Instance.isResultDeclared)
            GUIManager.Instance.blinkingView.StopBlinking();
    }

    public override void Dispose()
    {
        GUIManager.Instance.blinkingView.StopBlinking();
        base.Dispose();
    }

    public static void RaiseOnScreenBlinkPower(float blinkingTime, float blinkingStrength)
    {
        if (onScreenBlinkPower != null)
        {
            // Guarded so that raising the event with no subscribers is harmless.
            onScreenBlinkPower(blinkingTime, blinkingStrength);
        }
    }
}
