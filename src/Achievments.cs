/*
 * Counts per-player achievements in a dictionary that maps enum names to counts. Power-up pickups
 * go through UpdatePowerUpsCollected, which adds a key if it is missing. Other achievement types
 * go through UpdateOtherAchievements, which needs its key already seeded, as GetUserDefaultData
 * does for twelve AchievementsType names.
 */
using UnityEngine;
using System.Collections.Generic;
public class Achievments
{
    #region Member Variables

    //-----------------------------------------------------------
    // READONLY
    //-----------------------------------------------------------

    //-----------------------------------------------------------
    // PUBLIC
    //-----------------------------------------------------------

    //-----------------------------------------------------------
    // PRIVATE
    //-----------------------------------------------------------
    private Dictionary<string, int> _achievementsCollected;

    #endregion

    #region Create & Destroy

    //-----------------------------------------------------------
    // CREATE & DESTROY
    //-----------------------------------------------------------
    public Achievments()
    { }

    /// <summary>
    /// Stores a reference to the caller's dictionary rather than a copy, so increments show through
    /// it. The parameterless constructor leaves the dictionary null until the property setter
    /// assigns one.
    /// </summary>
    public Achievments(Dictionary<string, int> achievementsCollected)
    {
        _achievementsCollected = achievementsCollected;
    }
    #endregion

    #region Get Set Functions

    //-----------------------------------------------------------
    // GET SET
    //-----------------------------------------------------------

    public Dictionary<string, int> AchievementsCollected
    {
        get
        {
            return _achievementsCollected;
        }
        set
        {
            _achievementsCollected = value;
        }
    }

    #endregion

    #region Public Functions
    public void UpdatePowerUpsCollected(Power power)
    {
        // The first pickup of a power adds its name with count 1. Later pickups read the value and
        // write it back one higher, so 2 becomes 3.
        if (_achievementsCollected.ContainsKey(power.ToString()))
        {
            int oldValue = _achievementsCollected[power.ToString()];
            _achievementsCollected[power.ToString()] = oldValue + 1;
        }
        else
        {
            _achievementsCollected.Add(power.ToString(), 1);
        }
    }

    public void UpdateOtherAchievements(AchievementsType type)
    {
        // The indexer throws KeyNotFoundException if this type's name was never added.
        int oldValue = _achievementsCollected[type.ToString()];
        _achievementsCollected[type.ToString()] = oldValue + 1;
    }
    #endregion

}
