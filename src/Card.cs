/*
 * Plain data holders for level settings. CardLevelData wraps a list of Card, and each Card carries
 * its LevelConfig list, a level count, per-level star rewards, required stars and a theme id.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardLevelData
{
	private List<Card> _cards;
	
	public CardLevelData(){}
	
	public List<Card> Cards
	{
		get{ return _cards;}
		
		set{_cards = value;}
	}
}

public class Card
{
	private List<LevelConfig> _levels;

	private int _noOfLevels;

	private List<int> _levelStarRewards;

	private int _requiredStars;

	private int _themeId;

	public Card(){}

	public List<LevelConfig> Levels
	{
		get{ return _levels;}
		set{ _levels = value;}
	}

	/// <summary>
	/// Stored separately from Levels; nothing here keeps it equal to Levels.Count.
	/// </summary>
	public int NoOfLevels
	{
		get{ return _noOfLevels;}
		set{ _noOfLevels = value;}
	}

	public List<int> LevelStarRewards
	{
		get{ return _levelStarRewards;}
		set{ _levelStarRewards = value;}
	}

	public int RequiredStars
	{
		get{ return _requiredStars;}
		set{ _requiredStars = value;}
	}

	public int ThemeId
	{
		get{ return _themeId;}
		set{ _themeId = value;}
	}
}
