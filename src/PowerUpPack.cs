/*
 * Plain data record for one power-up pack. LoadAllLifeTimePacks fills one per entry of the
 * server's pack list, and GetCurrentPowerPack reads them. GetCurrentPowerPack also builds an
 * all-zero pack when no lifetime pack is owned.
 */
using UnityEngine;

public class PowerUpPack
{
    #region Private Variables
    private int _ID;
    private int _noOfBombs;
    private int _flameSize;
    private int _speed;
    private long _totalAmount;
    #endregion

    #region Get Set Functions

    /// <summary>
    /// GetCurrentPowerPack finds packs by list index (ID - 1), not by this value, so stored IDs
    /// only line up if the server lists packs in ID order starting at 1.
    /// </summary>
    public int ID
    {
        get
        {
            return _ID;
        }
        set
        {
            _ID = value;
        }
    }

    public int NoOfBombs
    {
        get
        {
            return _noOfBombs;
        }
        set
        {
            _noOfBombs = value;
        }
    }

    public int FlameSize
    {
        get
        {
            return _flameSize;
        }
        set
        {
            _flameSize = value;
        }
    }

    public int Speed
    {
        get
        {
            return _speed;
        }
        set
        {
            _speed = value;
        }
    }

    public long TotalAmount
    {
        get
        {
            return _totalAmount;
        }
        set
        {
            _totalAmount = value;
        }
    }

    #endregion

}
