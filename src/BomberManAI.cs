/*
 * Drives one computer-controlled bomber. Start takes the BomberManPhoton on the same object and
 * the GridGenerator instance, then calls AddActions. AddActions copies the starting stats from
 * AIConfig, builds a bomb action and a move action, and starts the loop that rerolls the config's
 * chances. Each frame every action runs in list order, but only while canPerformActions is true.
 * Screen-blink and earthquake events switch that flag off and on in timed pulses, and each off
 * pulse also clears the last movement side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Node of each cell in grid
public class CellTree
{
    /// <summary>
    /// Following parentCellTree step by step walks back toward the first node, and a null parent
    /// ends the chain.
    /// </summary>
    public Vector3 cell;
    public CellTree parentCellTree;
}

/// <summary>
/// Works the same parent-linked way as CellTree, but a node is identified by its rowColumn array
/// instead of a position.
/// </summary>
public class CellTree1
{
    public int[] rowColumn;
    public CellTree1 parentCellTree;
}

public class BomberManAI : MonoBehaviour {
    public GridGenerator gridGenerator;
    public AIConfig aiConfigs;
    public BomberManPhoton bomberMan;
    public List<AIAction> aiActions;
    /// <summary>
    /// Gates PerformAction. The blink and earthquake coroutines toggle it, and OnEnable and
    /// AddActions set it back to true.
    /// </summary>
    public bool canPerformActions = false;
    /// <summary>
    /// Holds the value from the last blink event, used as the length in seconds of each frozen
    /// stretch.
    /// </summary>
    private float blinkingStrength;
    /// <summary>
    /// These snapshots are taken in AddActions so WaitForPowerTimeOver can restore the config after
    /// lowering it.
    /// </summary>
    private int oldSmartNess;
    private int dumbMistakePer;
    private int oldSelftProtectPercentages;

	// Use this for initialization
	void Start () {
        bomberMan = GetComponent<BomberManPhoton>();
        gridGenerator = GridGenerator.Instance;
        AddActions();
	}

    void OnEnable()
    {
        ScreenBlink.onScreenBlinkPower += ScreenBlink_onScreenBlinkPower;
        EarthQuake.onEarthquakePower += EarthQuake_onEarthquakePower;
        canPerformActions = true;
    }

    void OnDisable()
    {
        ScreenBlink.onScreenBlinkPower -= ScreenBlink_onScreenBlinkPower;
        EarthQuake.onEarthquakePower -= EarthQuake_onEarthquakePower;
    }

   
    void Update()
    {
        PerformAction();
    }

    void AddActions()
    {
        canPerformActions = true;
        aiActions = new List<AIAction>();
        
        oldSmartNess = aiConfigs.smartNessPercentages;
        dumbMistakePer = aiConfigs.dumbMistakesPercentages;
        oldSelftProtectPercentages = aiConfigs.selfProtectionPercentages;
      
            // Order matters: every frame the bomb action runs before the move action.
            aiActions.Add(new AIBombAction(bomberMan, aiConfigs));
            aiActions.Add(new AIMoveAction(bomberMan, aiConfigs));                
        
        // The loop only rerolls after its first wait, so all live chance flags stay false for the
        // first timeInterval seconds.
        StartCoroutine(aiConfigs.UpdateAICheckIntervals());
        bomberMan.canMoveWallThrough = aiConfigs.canWalkThroughtWall;
        bomberMan.movementSpeed = aiConfigs.initialWalkSpeed;
        bomberMan.flame_Size = aiConfigs.initialFlame_Size;
        bomberMan.noOfBomb = aiConfigs.initialBombs;

        // Shield strength is set to 1 before the shield effect is applied.
        if (aiConfigs.isShieldActive)
        {
            bomberMan.shieldStrength = 1;
            bomberMan.SetShielEffect();
        }
        if (bomberMan.canMoveWallThrough)
        {
            gameObject.AddComponent<Bomberman.VFX.WallPassAIVFX>();
        }
    }
      

    void PerformAction()
    {
        if (canPerformActions)
        {
            for (int i = 0; i < aiActions.Count; i++)
            {
                aiActions[i].PerformAction();
            }
        }
    }


    /// <summary>
    /// The coroutine is stopped and started by its string name, so a new blink replaces a running
    /// one instead of stacking on it.
    /// </summary>
    void ScreenBlink_onScreenBlinkPower(float blinkingTime, float blinkingStrength)
    {
        this.blinkingStrength = blinkingStrength;
        StopCoroutine("SetBlinkingBehaviour");
        StartCoroutine("SetBlinkingBehaviour", blinkingTime);
    }

    void EarthQuake_onEarthquakePower(float time)
    {
        StopCoroutine("SetEarthquakeBehaviour");
        StartCoroutine("SetEarthquakeBehaviour", time);
    }

    /// <summary>
    /// Each cycle freezes the bomber for blinkingStrength seconds and frees it for 1 second, then
    /// takes 2 from time. With time 5, cycles start at 5, 3 and 1, which makes three freezes.
    /// </summary>
    IEnumerator SetBlinkingBehaviour(float time)
    {
        while (time > 0)
        {
            canPerformActions = false;
            bomberMan.lastSide = MovementSide.NONE;
            yield return new WaitForSeconds(blinkingStrength);
            canPerformActions = true;
            yield return new WaitForSeconds(1f);
            time -= 2f;
        }
    }

    /// <summary>
    /// Alternates 0.1 s frozen and 0.1 s free, taking 0.2 from time per cycle. With time 1 that
    /// gives about five cycles.
    /// </summary>
    IEnumerator SetEarthquakeBehaviour(float time)
    {
        while (time > 0)
        {
            canPerformActions = false;
            bomberMan.lastSide = MovementSide.NONE;
            yield return new WaitForSeconds(0.1f);
            canPerformActions = true;
            yield return new WaitForSeconds(0.1f);
            time -= 0.2f;
        }
    }

    /// <summary>
    /// Halves smartness and self-protection and doubles dumb mistakes for time seconds, then
    /// restores the snapshots. For example, 60, 40 and 10 become 30, 20 and 20. The live flags
    /// only change at the next reroll.
    /// </summary>
    IEnumerator WaitForPowerTimeOver(float time)
    {
        Debug.Log("LowConfig");
            aiConfigs.smartNessPercentages = oldSmartNess / 2;
            aiConfigs.dumbMistakesPercentages = dumbMistakePer * 2;
            aiConfigs.selfProtectionPercentages = oldSelftProtectPercentages / 2;
        
        
        yield return new WaitForSeconds(time);

        
            aiConfigs.smartNessPercentages = oldSmartNess;
            aiConfigs.dumbMistakesPercentages = dumbMistakePer;
            aiConfigs.selfProtectionPercentages = oldSelftProtectPercentages;
      
       
        Debug.Log("HightConfig");
    }
}
