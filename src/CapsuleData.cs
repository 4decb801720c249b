/*
 * Plain data holders for capsule settings, with no logic beyond property access and one random
 * draw. CapsuleData maps each CapsuleType to a Capsule. A Capsule holds an unlock time, a new-card
 * flag, a list of CapsuleReward entries and four card-instance percentages. Each CapsuleReward
 * gives inclusive integer ranges for coins, card instances, XP and souls, and RandomRange draws a
 * value from one of these ranges.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CapsuleData
{
	/// <summary>
	/// Keyed by CapsuleType, so there is at most one Capsule per type. It stays null until the
	/// Capsules setter is used, because the constructor does not create it.
	/// </summary>
	private Dictionary<CapsuleType,Capsule> _capsules;

	public CapsuleData()
	{}

	public Dictionary<CapsuleType,Capsule> Capsules
	{
		get{return _capsules;}
		set{_capsules = value;}
	}
}

public class Capsule
{
	private CapsuleType _capsuleType;

	private float _unlockTime;
	
	private bool _unlockNewCard;
	
	/// <summary>
	/// Null until assigned through Rewards, because the constructor leaves every field at its
	/// default.
	/// </summary>
	private List<CapsuleReward> _rewards;

	/// <summary>
	/// The four percentages are stored exactly as given. Nothing here checks their range or their
	/// sum.
	/// </summary>
	private int _privateCardInstancesPercentage;

	private int _commandoCardInstancesPercentage;

	private int _mercenaryCardInstancesPercentage;

	private int _eliteCardInstancesPercentage;
	
	public Capsule()
	{}
	
	public CapsuleType CapsuleType
	{
		get{ return _capsuleType;}
		set{ _capsuleType = value;}
	}
	
	
	public float UnlockTime
	{
		get{ return _unlockTime;}
		set{ _unlockTime = value;}
	}
	
	public bool UnlockNewCard
	{
		get{ return _unlockNewCard;}
		set{ _unlockNewCard = value;}
	}
	
	public List<CapsuleReward> Rewards
	{
		get{ return _rewards;}
		set{ _rewards = value;}
	}

	public int PrivateCardInstancesPercentages
	{
		get{ return _privateCardInstancesPercentage;}
		set{ _privateCardInstancesPercentage = value;}
	}

	public int CommandoCardInstancesPercentages
	{
		get{ return _commandoCardInstancesPercentage;}
		set{ _commandoCardInstancesPercentage = value;}
	}

	public int MercenaryCardInstancesPercentages
	{
		get{ return _mercenaryCardInstancesPercentage;}
		set{ _mercenaryCardInstancesPercentage = value;}
	}

	public int EliteCardInstancesPercentages
	{
		get{ return _eliteCardInstancesPercentage;}
		set{ _eliteCardInstancesPercentage = value;}
	}
}

public class CapsuleReward
{
	private RandomRange _coins;

	private RandomRange _cardInstances;

	private RandomRange _xp;

	private RandomRange _souls;

	public CapsuleReward()
	{}

	public RandomRange Coins
	{
		get{ return _coins;}
		set{ _coins = value;}
	}

	public RandomRange CardInstances
	{
		get{ return _cardInstances;}
		set{ _cardInstances = value;}
	}

	public RandomRange XP
	{
		get{ return _xp;}
		set{ _xp = value;}
	}

	public RandomRange Souls
	{
		get{ return _souls;}
		set{ _souls = value;}
	}
}
/// <summary>
/// With Serializable and public fields, Unity can serialize MinValue and MaxValue. The other
/// classes here have neither.
/// </summary>
[System.Serializable]
public class RandomRange
{
	public int MinValue;
	
	public int MaxValue;
	
	public RandomRange(){}

	/// <summary>
	/// The int overload of UnityEngine.Random.Range excludes its upper bound, so the + 1 makes
	/// MaxValue reachable. For example, MinValue 5 and MaxValue 10 gives any value from 5 to 10,
	/// and equal bounds always give that value.
	/// </summary>
	public int GetRandomValue()
	{
		return UnityEngine.Random.Range (MinValue, MaxValue + 1);
	}
}
