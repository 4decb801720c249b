/*
 * Base of the hero special powers. SpecialPower.AddPower adds the power as a component of the
 * bomber, sets BomberMan and SpecialPowerType, then calls Initialize and Activate. Activate starts
 * the hero's VFX and runs the power for powerTime seconds; Update counts down and calls Dispose
 * at the end. Dispose stops the VFX and removes the component, so a new power can replace it.
 */
using UnityEngine;
using Bomberman.VFX;

public class PowerMan : MonoBehaviour, IPower
{
    #region Public Variables
    public float powerTime;
    public bool isActivated;
    #endregion

    protected BaseVFX vfx;

    public BomberManPhoton BomberMan { get; set; }

    public PlayerType SpecialPowerType { get; set; }

    public virtual void Initialize()
    {
        vfx = GetComponent<BaseVFX>();
    }

    public virtual void Activate(float powerTime, float powerStrength)
    {
        this.powerTime = powerTime;
        isActivated = true;
        if (vfx != null)
        {
            vfx.Emit();
        }
    }

    public virtual void Update()
    {
        if (isActivated)
        {
            powerTime -= Time.deltaTime;
            if (powerTime <= 0f)
            {
                isActivated = false;
                Dispose();
            }
        }
    }

    public virtual void Dispose()
    {
        isActivated = false;
        if (vfx != null && vfx.isEmitting)
        {
            vfx.Stop();
        }
        Destroy(this);
    }
}
