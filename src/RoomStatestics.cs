/*
 * Plain data for one room: name, info, bet and payout rates. The properties wrap private fields
 * with no checks, so zero or negative rates pass straight into CoinsStatestics products.
 */
using UnityEngine;

/*Defines a object structure within astatestics file, every single room has its own structure*/

public class RoomStatestics {

    private string _roomName;
    private string _roomInfo;
    private int _brickMultiplyer;
    private int _powerUpMultiplyer;
    private int _killerMultiplyer;
    private int _batAmount;
    private int _winPerPerson;

    public string RoomName
    {
        get { return _roomName; }
        set { _roomName = value; }
    }

    public string RoomInfo
    {
        get { return _roomInfo; }
        set { _roomInfo = value; }
    }

    public int BrickMultiplyer
    {
        get { return _brickMultiplyer; }
        set { _brickMultiplyer = value; }
    }

    public int PowerUpMultiplyer
    {
        get { return _powerUpMultiplyer; }
        set { _powerUpMultiplyer = value; }
    }

    public int KillerMultiplyer
    {
        get { return _killerMultiplyer; }
        set { _killerMultiplyer = value; }
    }

    /// <summary>
    /// None of the CoinsStatestics payout methods read this value.
    /// </summary>
    public int BatAmount
    {
        get { return _batAmount; }
        set { _batAmount = value; }
    }

    public int WinPerPerson
    {
        get { return _winPerPerson; }
        set { _winPerPerson = value; }
    }
}
