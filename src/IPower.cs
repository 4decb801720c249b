/*
 * Power contract with Initialize, Activate taking a time and a strength, and Dispose, plus a
 * settable BomberManPhoton and PlayerType.
 */
using UnityEngine;

public interface IPower
{
    // Methods
    void Initialize();

    void Activate(float powerTime, float powerStrength);

    void Dispose();

    // Properties
    BomberManPhoton BomberMan
    {
        get;
        set;
    }

    PlayerType SpecialPowerType
    {
        get;
        set;
    }
}
