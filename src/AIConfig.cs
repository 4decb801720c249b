/*
 * Per-bot tuning: starting stats, percentage chances and fixed flags, serialized to JSON except
 * for the live flags. UpdateAICheckIntervals loops forever. After every timeInterval it rerolls
 * each live bool against its percentage, and the AI actions read those bools.
 */
using UnityEngine;
using System.Collections;
using Bomberman;
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class AIConfig
{
    public int spawnIndex; //spawn point index
    
    public float initialWalkSpeed = 0.4f; //initial walking speed
    public int initialFlame_Size; //initial flame size
    public int initialBombs; //initial bomb

    /// <summary>
    /// Percentages use a 1–100 scale: 0 or less never triggers, and 100 or more always does.
    /// </summary>
    public int powerUpCollectPercentages; //Chance of collecting powerups
    public int brickFollowPercentages; //Chance of following bricks while bomb collecting
    public int destroyModeBrickFollow; //If in destroy mode then chance of following if bricks

    public int targetFollowPercentages; //Chance of following target
    
    public int brickBreakingPercentages; //Chance of breaking any brick
    public int killingPercentages; //Chance of killing nearest AI
    public int powerUpDestroyPercentages;//Chance of destroying powerup with bombs
    public int selfProtectionPercentages;//Chance of running away from bomb
    public int dumbMistakesPercentages;// Chance to makign mistake while running from bombs
    public int smartNessPercentages;//Increase chance while running from bombs
   
    public PlayerType playerType = PlayerType.NORMAL;
    public bool canWalkThroughtWall;//Chance to walk through Walls
    /// <summary>
    /// Like canWalkThroughtWall, this is a fixed flag and is never rerolled.
    /// </summary>
    public bool protectOtherAIs  = true; //Chance to saving other AIs with Bomb
    public float timeInterval = 1f; //Time intervals within which true/false chance values goes on change

    public bool isShieldActive;


    //Live Chances Fields
    [JsonIgnore]
    public bool canBreakBrick;
    [JsonIgnore]
    public bool canFollowPowerUp;
    [JsonIgnore]
    public bool canFollowBricks;    
    [JsonIgnore]
    public bool canKillOpponent;
    [JsonIgnore]
    public bool canFollowTarget;
    [JsonIgnore]
    public bool canSelfProtect;
    [JsonIgnore]
    public bool canFollowDestroyModeWall;
    [JsonIgnore]
    public bool canDestroyPowerUps;
    [JsonIgnore]
    public bool canMakeDumbMistakes;
    [JsonIgnore]
    public bool isSmart;
    //End


    public void UpdateAiCheckConfigs()
    {
        // Random.Range(int, int) excludes its maximum, so each roll is 1 to 100. A percentage of
        // 30 is true on rolls 1 to 30, which is 30 of 100.
        canFollowDestroyModeWall = Random.Range(1, 101) <= destroyModeBrickFollow ? true : false;
        canBreakBrick = Random.Range(1, 101) <= brickBreakingPercentages ? true : false;
        canFollowBricks = Random.Range(1, 101) <= brickFollowPercentages ? true : false;
        canFollowPowerUp = Random.Range(1, 101) <= powerUpCollectPercentages ? true : false;
        canKillOpponent = Random.Range(1, 101) <= killingPercentages ? true : false;
        canSelfProtect = Random.Range(1, 101) <= selfProtectionPercentages ? true : false;
        canDestroyPowerUps = Random.Range(1, 101) <= powerUpDestroyPercentages ? true : false;
        canMakeDumbMistakes = Random.Range(1, 101) <= dumbMistakesPercentages ? true : false;
        isSmart = Random.Range(1, 101) <= smartNessPercentages ? true : false;
        canFollowTarget = Random.Range(1, 101) <= targetFollowPercentages ? true : false;
    }

    /// <summary>
    /// Never ends by itself. It must be started on a MonoBehaviour, and it stops when that
    /// behaviour's coroutines stop.
    /// </summary>
    public IEnumerator UpdateAICheckIntervals()
    {
        while (true)
        {
            yield return new WaitForSeconds(timeInterval);
            UpdateAiCheckConfigs();
        }
    }
}
