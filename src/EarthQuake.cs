/*
 * Shakes the camera for viewers of another player's quake and, for a local human bomber, raises a
 * static event carrying the duration. The shake stops on disposal, or on destruction once a result
 * is declared.
 */
using UnityEngine;

public class EarthQuake : PowerMan
{
    public delegate void OnEarthquakePower(float time);
    /// <summary>
    /// Static, so subscribers hear quakes from every EarthQuake instance.
    /// </summary>
    public static event OnEarthquakePower onEarthquakePower;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Activate(float powerTime, float powerStrength)
    {
        base.Activate(powerTime, powerStrength);
        BomberMan.isEarthQuakeShaking = true;

        if (BomberMan.isMine == false)
            MainCamera.Instance.shake = true;

        // AI bombers and remote bombers never raise the event.
        if (BomberMan.isMine && !BomberMan.isAIMan)
        {
            RaiseOnEarthquakePower(powerTime);
        }
    }

    public void OnDestroy()
    {
        if (GameManager.Instance.isResultDeclared)
            MainCamera.Instance.shake = false;
    }

    public override void Dispose()
    {
        BomberMan.isEarthQuakeShaking = false;
        MainCamera.Instance.shake = false;
        base.Dispose();
    }

    public static void RaiseOnEarthquakePower(float time)
    {
        // Skips invoking the event when it has no subscribers.
        if (onEarthquakePower != null)
        {
            onEarthquakePower(time);
        }
    }
}
