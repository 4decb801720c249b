/*
 * Holds payout settings for each betting room. Each Get method looks up a room by its exact name
 * and multiplies a count by that room's rate, so the result scales linearly with the count.
 */
using UnityEngine;
using System.Collections.Generic;

/*This class defines structure of statestics file by which we calculate reward statestics*/

public class CoinsStatestics  {

   private List<RoomStatestics> _roomStatestics;

    public List<RoomStatestics> RoomStatestics
    {
        get { return _roomStatestics; }
        set { _roomStatestics = value; }
    }


    /*This method creates default statestics*/
    public static CoinsStatestics CreateDefaultStatestics()
    {
        CoinsStatestics statestics = new CoinsStatestics();
        statestics.RoomStatestics = new List<RoomStatestics>();

        // For example, in BET - 500, breaking 4 bricks pays 3 × 4 = 12, and 2 kills pay 40 × 2 =
        // 80.
        statestics.RoomStatestics.Add(new RoomStatestics() { RoomName = "BET - 200", RoomInfo = string.Empty, BatAmount = 200, BrickMultiplyer = 1, KillerMultiplyer = 15, PowerUpMultiplyer = 3, WinPerPerson = 100 });
        statestics.RoomStatestics.Add(new RoomStatestics() { RoomName = "BET - 500", RoomInfo = string.Empty, BatAmount = 500, BrickMultiplyer = 3, KillerMultiplyer = 40, PowerUpMultiplyer = 5, WinPerPerson = 250 });
        statestics.RoomStatestics.Add(new RoomStatestics() { RoomName = "BET - 1000", RoomInfo = string.Empty, BatAmount = 1000, BrickMultiplyer = 5, KillerMultiplyer = 75, PowerUpMultiplyer = 10, WinPerPerson = 500 });
        return statestics;
    }

    /*Calculates total winning amount, noOfPlayers is a number that shows how many players have won*/
    public int GetWinnerAmount(string roomName, int noOfPlayers)
    {
        // An unknown room name makes the lookup return null, so this line throws
        // NullReferenceException. In BET - 200, 3 winners give 3 × 100 = 300.
        RoomStatestics room = GetRoomStatestics(roomName);
        return noOfPlayers * room.WinPerPerson;
    }

    public int GetBricksWinAmount(string roomName, int bricksBroken)
    {
        RoomStatestics room = GetRoomStatestics(roomName);
        return room.BrickMultiplyer * bricksBroken;
    }

    public int GetPowerUpsWinAmount(string roomName, int powerUpsTaken)
    {
        RoomStatestics room = GetRoomStatestics(roomName);
        return room.PowerUpMultiplyer * powerUpsTaken;
    }

    public int GetKillerAmount(string roomName, int killedPersons)
    {
        RoomStatestics room = GetRoomStatestics(roomName);
        return room.KillerMultiplyer * killedPersons;
    }

    /// <summary>
    /// Scans in order with case-sensitive Equals, so only the first of duplicate names is used. It
    /// throws if the list was never set.
    /// </summary>
    private RoomStatestics GetRoomStatestics(string roomName)
    {
        foreach (RoomStatestics room in _roomStatestics)
        {
            if (room.RoomName.Equals(roomName))
            {
                return room;
            }
        }
        return null;
    }
}
