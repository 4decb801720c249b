/*
 * Turns a JSON list of zones into Zone objects, then draws random levels from them.
 * ParseJsonToZoneList reads each zone's "AI" and "Grid" arrays into ZoneAiConfigs and
 * ZoneGridConfig entries, which hold fixed counts or min/max RandomRange pairs. GetZoneLevel picks
 * one grid entry at random and builds its GridConfig. It then draws the AI count from that same
 * grid's range, and for each AI slot it picks a random AI entry and turns it into an AIConfig.
 * GetRandomConfigAI starts from a preset that GetDefaultAi looks up by the AI type string, then
 * fills in behaviour percentages from the ranges. Both lists must be filled with at least one
 * entry before GetZoneLevel is called.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class Zone
{
	/// <summary>
	/// Grid setups for this zone; each generated level uses exactly one, chosen at random.
	/// </summary>
	public List<ZoneGridConfig> zoneGrids;
	/// <summary>
	/// Pool of AI templates; every AI slot picks from it independently, so one template can appear
	/// several times in a level.
	/// </summary>
	public List<ZoneAiConfigs> zoneAis;

	public Zone(){
	}

	/// <summary>
	/// UnityEngine.Random.Range(int, int) excludes its upper bound, so the index falls in
	/// 0..Count-1. On an empty list Range(0, 0) returns 0 and the indexing throws, and a null list
	/// throws before that.
	/// </summary>
	public LevelConfig GetZoneLevel(){
		LevelConfig config = new LevelConfig ();
		ZoneGridConfig gridConfig = zoneGrids [UnityEngine.Random.Range (0, zoneGrids.Count)];
		config.gridConfigs = gridConfig.GetGridConfig ();
		config.aiConfigs = new List<AIConfig> ();
		// The AI count comes from the chosen grid's own range, so how many opponents a level has
		// depends on which grid was picked.
		int noOfAIs = gridConfig.noOfAis.GetRandomValue ();
		for (int i = 0; i < noOfAIs; ++i) {
			config.aiConfigs.Add(zoneAis  [UnityEngine.Random.Range (0, zoneAis.Count)].GetRandomConfigAI ());
		}

		// The kill target equals the number of AIs actually generated; it is zero if the drawn AI
		// count is zero or less.
		config.killNoOfOpponents = config.aiConfigs.Count;
		return config;
	}

	/// <summary>
	/// Expects a top-level JSON array of zone objects, each with "AI" and "Grid" arrays whose
	/// objects use the exact keys below. A missing key throws KeyNotFoundException and a value that
	/// int.Parse cannot read throws FormatException, so one bad entry aborts the whole parse and no
	/// partial list is returned.
	/// </summary>
	public static List<Zone> ParseJsonToZoneList (string json)
	{
		List<Zone> zoneList = new List<Zone> ();
		List<Dictionary<string, object>> zonesJson = JsonConvert.DeserializeObject<List<Dictionary<string, object>>> (json);
		foreach (Dictionary<string,object> zones in zonesJson) {

			Zone zone = new Zone ();
			zone.zoneAis = new List<ZoneAiConfigs> ();
			zone.zoneGrids = new List<ZoneGridConfig> ();
			// When Newtonsoft deserializes into object, a nested array comes back as a JSON token.
			// ToString turns it back into JSON text, which is then deserialized again into the
			// same dictionary shape.
			List<Dictionary<string, object>> zoneAi = JsonConvert.DeserializeObject<List<Dictionary<string, object>>> (zones ["AI"].ToString ());
			foreach (Dictionary<string,object> ai in zoneAi) {
				// The RandomRange fields are created by field initializers, so the parser only has
				// to set MinValue and MaxValue. Fields that have no JSON column keep their
				// defaults.
				ZoneAiConfigs aiConifg = new ZoneAiConfigs ();
				aiConifg.brickBreaking.MaxValue = int.Parse(ai ["Brick Destroyer Max"].ToString ());
				aiConifg.brickBreaking.MinValue = int.Parse(ai ["Brick Destroyer Min"].ToString ());
				aiConifg.destroyPowerUps.MaxValue = int.Parse(ai ["Destroy PowerUps Max"].ToString ());
				aiConifg.destroyPowerUps.MinValue = int.Parse(ai ["Destroy PowerUps Min"].ToString ());
				aiConifg.followBrick.MaxValue = int.Parse(ai ["Follow Brick Max"].ToString ());
				aiConifg.followBrick.MinValue = int.Parse(ai ["Follow Brick Min"].ToString ());
				aiConifg.followDestroyModeBrick.MaxValue = int.Parse(ai ["Follow Destroying Brick Max"].ToString ());
				aiConifg.followDestroyModeBrick.MinValue = int.Parse(ai ["Follow Destroying Brick Min"].ToString ());
				aiConifg.killingInstinct.MaxValue = int.Parse(ai ["Killing instinct Max"].ToString ());
				aiConifg.killingInstinct.MinValue = int.Parse(ai ["Killing instinct Min"].ToString ());
				aiConifg.powerGreed.MaxValue = int.Parse(ai ["Power Greed Max"].ToString ());
				aiConifg.powerGreed.MinValue = int.Parse(ai ["Power Greed Min"].ToString ());
				aiConifg.protectOtherAi.MaxValue = int.Parse(ai ["Protect Other AI Max"].ToString ());
				aiConifg.protectOtherAi.MinValue = int.Parse(ai ["Protect Other AI Min"].ToString ());
				aiConifg.smartNess.MaxValue = int.Parse(ai ["Smartness Max"].ToString ());
				aiConifg.smartNess.MinValue = int.Parse(ai ["Smartness Min"].ToString ());
				aiConifg.targetPlayer.MaxValue = int.Parse(ai ["Target Player Max"].ToString ());
				aiConifg.targetPlayer.MinValue = int.Parse(ai ["Target Player Min"].ToString ());
				// This string is not checked here. It must match a key in GetDefaultAi, or
				// GetRandomConfigAI throws later, when a level is generated.
				aiConifg.typeOfAi = ai ["Type of AI"].ToString ();
				zone.zoneAis.Add (aiConifg);
			}
		
			List<Dictionary<string, object>> zoneGrid = JsonConvert.DeserializeObject<List<Dictionary<string, object>>> (zones ["Grid"].ToString ());

			foreach (Dictionary<string,object> grid in zoneGrid) {
				// Unlike the ranges, the three power counts below are single fixed numbers for
				// this grid entry.
				ZoneGridConfig gridConfig = new ZoneGridConfig ();
				gridConfig.noOfAis.MaxValue = int.Parse(grid ["AI Max"].ToString ());
				gridConfig.noOfAis.MinValue = int.Parse(grid ["AI Min"].ToString ());
				// The "Binocular" column ends up as WALL_XRAY entries in GetGridConfig.
				gridConfig.noOfBinoculars = int.Parse(grid ["Binocular"].ToString ());
				gridConfig.brickPercentages.MaxValue = int.Parse(grid ["Brick % Max"].ToString ());
				gridConfig.brickPercentages.MinValue = int.Parse(grid ["Brick % Min"].ToString ());
				gridConfig.noOfColumns = int.Parse(grid ["Grid Cols"].ToString ());
				gridConfig.noOfRows = int.Parse(grid ["Grid Rows"].ToString ());
				gridConfig.powerPercentages.MaxValue = int.Parse(grid ["Power % Max"].ToString ());
				gridConfig.powerPercentages.MinValue = int.Parse(grid ["Power % Min"].ToString ());
				gridConfig.noOfReversePower = int.Parse(grid ["Reverse"].ToString ());
				// The "XMenPower" column ends up as MIX entries in GetGridConfig.
				gridConfig.noOfSpecialPowers = int.Parse(grid ["XMenPower"].ToString ());
				zone.zoneGrids.Add (gridConfig);
			}

			zoneList.Add (zone);
		}

		return zoneList;
	}

}

[Serializable]
public class ZoneGridConfig
{
	public int noOfRows;
	public int noOfColumns;
	public int noOfSpecialPowers;  //Mix Specials Power
	public int noOfReversePower;  
	public int noOfBinoculars; //Wall x_ray
	/// <summary>
	/// Created up front so the parser can write MinValue and MaxValue directly without null checks.
	/// </summary>
	public RandomRange noOfAis = new RandomRange() ;
	public RandomRange brickPercentages = new RandomRange ();
	public RandomRange powerPercentages = new RandomRange ();

	public ZoneGridConfig(){
	}

	/// <summary>
	/// Each call draws fresh percentages, so two levels built from the same grid entry can differ
	/// in power and wall density while sharing their size and special powers. Special powers are
	/// expanded from the counts, in order MIX, REVERSE_CONTROL, WALL_XRAY. For example, counts 2, 1
	/// and 0 give [MIX, MIX, REVERSE_CONTROL], and a zero or negative count adds nothing.
	/// </summary>
	public GridConfig GetGridConfig(){
		GridConfig gridConfig = new GridConfig ();
		gridConfig.columns = noOfColumns;
		gridConfig.rows = noOfRows;
		// The same three stackable powers are assigned whatever the JSON says.
		gridConfig.multiplePowers = new List<Power> { Power.EXTRA_BOMB, Power.POWER_SIZE, Power.SPEED_UP };
		gridConfig.specialPowers = new List<Power> ();
		for (int i = 0; i < noOfSpecialPowers; ++i) {
			gridConfig.specialPowers.Add (Power.MIX);
		}
		for (int i = 0; i < noOfReversePower; ++i) {
			gridConfig.specialPowers.Add (Power.REVERSE_CONTROL);
		}
		for (int i = 0; i < noOfBinoculars; ++i) {
			gridConfig.specialPowers.Add (Power.WALL_XRAY);
		}

		gridConfig.powerUpsPercentages = powerPercentages.GetRandomValue ();
		// The JSON "Brick %" range becomes the dynamic wall percentage.
		gridConfig.dynamicWallPercentages = brickPercentages.GetRandomValue ();
		return gridConfig;
	}
}

[Serializable]
public class ZoneAiConfigs
{
	/// <summary>
	/// Key used to look up the preset in GetDefaultAi, for example "SD4" or "X0".
	/// </summary>
	public string  typeOfAi;
	public PlayerType typeOfPower;
	public bool isShieldActive;
	public bool canWalkThroughtWall;
	public RandomRange killingInstinct = new RandomRange();
	public RandomRange targetPlayer = new RandomRange();
	public RandomRange powerGreed = new RandomRange();
	public RandomRange followDestroyModeBrick = new RandomRange();
	public RandomRange brickBreaking =new RandomRange() ;
	public RandomRange followBrick =new RandomRange() ;
	public RandomRange smartNess= new RandomRange() ;
	public RandomRange protectOtherAi =new RandomRange();
	public RandomRange destroyPowerUps = new RandomRange();
	public float initialWalkSpeed = 0.4f;
	public ZoneAiConfigs(){
	}
	/// <summary>
	/// Fields not set below, such as walk speed, shield, wall walking, player type, bombs and flame
	/// size, come only from the preset chosen by typeOfAi. Smartness is drawn once and reused for
	/// three fields, so they stay consistent within one AI.
	/// </summary>
	public AIConfig GetRandomConfigAI ()
	{
		AIConfig config = GetDefaultAi (typeOfAi);
		// Any non-zero draw counts as true.
		config.protectOtherAIs = protectOtherAi.GetRandomValue () == 0 ? false : true;
		config.brickBreakingPercentages = brickBreaking.GetRandomValue ();
		config.brickFollowPercentages = followBrick.GetRandomValue ();
		config.destroyModeBrickFollow = followDestroyModeBrick.GetRandomValue ();
		int smartNess = this.smartNess.GetRandomValue ();
		// Mistakes are the complement of smartness. For example, a smartness of 70 gives 30 here
		// and 70 for both self-protection and smartness. A smartness above 100 would make this
		// negative.
		config.dumbMistakesPercentages = 100 - smartNess;
		config.killingPercentages = killingInstinct.GetRandomValue ();
		config.powerUpCollectPercentages = powerGreed.GetRandomValue ();
		config.powerUpDestroyPercentages = destroyPowerUps.GetRandomValue ();
		config.selfProtectionPercentages = smartNess;
		config.smartNessPercentages = smartNess;
		config.targetFollowPercentages = targetPlayer.GetRandomValue ();

		return config;
	}

	/// <summary>
	/// The table and its AIConfig objects are built anew on each call, so the caller can change the
	/// returned config without affecting other AIs. Dictionary.Add throws on a repeated key, so
	/// every new preset needs a unique id.
	/// </summary>
	public AIConfig GetDefaultAi(string dumbID){
		Dictionary<string,AIConfig> dumAi = new Dictionary<string, AIConfig> ();
		//Walk Though Wall
		dumAi.Add("WD1",new AIConfig{initialWalkSpeed = 0.1f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_1});
		// In the four numbered families, the number in the key sets both the walk speed (n/10, so
		// "WD3" gives 0.3f) and the DUMB_n player type. The prefix only decides which flags are
		// set.
		dumAi.Add ("WD2",new AIConfig{initialWalkSpeed = 0.2f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_2});
		dumAi.Add ("WD3",new AIConfig{initialWalkSpeed = 0.3f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_3});
		dumAi.Add ("WD4",new AIConfig{initialWalkSpeed = 0.4f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_4});
		dumAi.Add ("WD5",new AIConfig{initialWalkSpeed = 0.5f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_5});
		dumAi.Add ("WD6",new AIConfig{initialWalkSpeed = 0.6f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_6});
		dumAi.Add ("WD7",new AIConfig{initialWalkSpeed = 0.7f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_7});
		dumAi.Add ("WD8",new AIConfig{initialWalkSpeed = 0.8f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_8});
		dumAi.Add ("WD9",new AIConfig{initialWalkSpeed = 0.9f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_9});
		dumAi.Add ("WD10",new AIConfig{initialWalkSpeed = 1.0f, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_10});
		//Dumb
		dumAi.Add("D1",new AIConfig{initialWalkSpeed = 0.1f, playerType =  PlayerType.DUMB_1});
		dumAi.Add ("D2",new AIConfig{initialWalkSpeed = 0.2f, playerType =  PlayerType.DUMB_2});
		dumAi.Add ("D3",new AIConfig{initialWalkSpeed = 0.3f, playerType =  PlayerType.DUMB_3});
		dumAi.Add ("D4",new AIConfig{initialWalkSpeed = 0.4f, playerType =  PlayerType.DUMB_4});
		dumAi.Add ("D5",new AIConfig{initialWalkSpeed = 0.5f, playerType =  PlayerType.DUMB_5});
		dumAi.Add ("D6",new AIConfig{initialWalkSpeed = 0.6f, playerType =  PlayerType.DUMB_6});
		dumAi.Add ("D7",new AIConfig{initialWalkSpeed = 0.7f, playerType =  PlayerType.DUMB_7});
		dumAi.Add ("D8",new AIConfig{initialWalkSpeed = 0.8f, playerType =  PlayerType.DUMB_8});
		dumAi.Add ("D9",new AIConfig{initialWalkSpeed = 0.9f, playerType =  PlayerType.DUMB_9});
		dumAi.Add ("D10",new AIConfig{initialWalkSpeed = 1.0f, playerType =  PlayerType.DUMB_10});
		//Shield dumb Ai
		dumAi.Add("SD1",new AIConfig{initialWalkSpeed = 0.1f, isShieldActive = true, playerType =  PlayerType.DUMB_1});
		dumAi.Add ("SD2",new AIConfig{initialWalkSpeed = 0.2f, isShieldActive = true, playerType =  PlayerType.DUMB_2});
		dumAi.Add ("SD3",new AIConfig{initialWalkSpeed = 0.3f, isShieldActive = true, playerType =  PlayerType.DUMB_3});
		dumAi.Add ("SD4",new AIConfig{initialWalkSpeed = 0.4f, isShieldActive = true, playerType =  PlayerType.DUMB_4});
		dumAi.Add ("SD5",new AIConfig{initialWalkSpeed = 0.5f, isShieldActive = true, playerType =  PlayerType.DUMB_5});
		dumAi.Add ("SD6",new AIConfig{initialWalkSpeed = 0.6f, isShieldActive = true, playerType =  PlayerType.DUMB_6});
		dumAi.Add ("SD7",new AIConfig{initialWalkSpeed = 0.7f, isShieldActive = true, playerType =  PlayerType.DUMB_7});
		dumAi.Add ("SD8",new AIConfig{initialWalkSpeed = 0.8f, isShieldActive = true, playerType =  PlayerType.DUMB_8});
		dumAi.Add ("SD9",new AIConfig{initialWalkSpeed = 0.9f, isShieldActive = true, playerType =  PlayerType.DUMB_9});
		dumAi.Add ("SD10",new AIConfig{initialWalkSpeed = 1.0f, isShieldActive = true, playerType =  PlayerType.DUMB_10});
		//Shield Walkthrough dumb Ai
		dumAi.Add("WSD1",new AIConfig{initialWalkSpeed = 0.1f, isShieldActive = true, canWalkThroughtWall = true, playerType =  PlayerType.DUMB_1});
		// Sets both the shield flag and wall walking at once.
		dumAi.Add ("WSD2",new AIConfig{initialWalkSpeed = 0.2f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_2});
		dumAi.Add ("WSD3",new AIConfig{initialWalkSpeed = 0.3f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_3});
		dumAi.Add ("WSD4",new AIConfig{initialWalkSpeed = 0.4f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_4});
		dumAi.Add ("WSD5",new AIConfig{initialWalkSpeed = 0.5f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_5});
		dumAi.Add ("WSD6",new AIConfig{initialWalkSpeed = 0.6f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_6});
		dumAi.Add ("WSD7",new AIConfig{initialWalkSpeed = 0.7f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_7});
		dumAi.Add ("WSD8",new AIConfig{initialWalkSpeed = 0.8f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_8});
		dumAi.Add ("WSD9",new AIConfig{initialWalkSpeed = 0.9f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_9});
		dumAi.Add ("WSD10",new AIConfig{initialWalkSpeed = 1.0f, isShieldActive = true,  canWalkThroughtWall = true, playerType =  PlayerType.DUMB_10});

		//Special Power Ai

		dumAi.Add ("X14",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.FIRE_MEN,initialBombs = 1, initialFlame_Size = 2});
		// All X presets share speed 0.4f, one bomb and flame size 2; they differ only in player
		// type.
		dumAi.Add ("X13",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.ICE_MEN,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X12",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.HAMMER_HEAD,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X11",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.STAR,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X10",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.BOMB_BELT,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X9",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.EARTHQUAKE,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X8",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.SCREEN_BLINK,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X7",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.WALL_PASS,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X6",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.SLOW_MOTION,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X5",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.BIG_BOMB,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X4",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.SUPER_FLAME,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X3",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.SUPER_SPEED,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X2",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.SHIELD,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X1",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.UNLIMITED_BOMB,initialBombs = 1, initialFlame_Size = 2});
		dumAi.Add ("X0",new AIConfig{initialWalkSpeed = 0.4f,  playerType =  PlayerType.NORMAL,initialBombs = 1, initialFlame_Size = 2});

		// The lookup is case-sensitive under the default string comparer, and an unknown id throws
		// KeyNotFoundException.
		return dumAi [dumbID];
	}
}
