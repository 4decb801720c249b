/*
 * Plain data records for a player's capsules: a list of owned capsules, each with type, status,
 * open time, slot and zone id; a mission capsule with start time, open and all-complete flags, a
 * completed count and zone id; and a free capsule with only a start time. Every property just
 * reads and writes its backing field with no checks, so nulls, negatives and unset dates pass
 * through unchanged.
 */
using System;
using System.Collections.Generic;
public class PlayerCapsuleData
{
    private List<PlayerCapsule> _playerCurrentCapsules;

    /// <summary>
    /// Starts null until assigned, so a list must be set before capsules can be added to it.
    /// </summary>
    public List<PlayerCapsule> PlayerCurrentCapsules
    {
        get { return _playerCurrentCapsules; }
        set { _playerCurrentCapsules = value; }
    }
}

public class PlayerCapsule
{
    private CapsuleType _capsuleType;
    private CapsuleStatus _capsuleStatus;
    private DateTime _openTime;

    private int _capsuleSlot;
    private int _capsuleZoneId;
    public CapsuleType CapsuleType
    {
        get { return _capsuleType; }
        set { _capsuleType = value; }
    }

    public CapsuleStatus CapsuleStatus
    {
        get { return _capsuleStatus; }
        set { _capsuleStatus = value; }
    }

    /// <summary>
    /// An OpenTime that was never set keeps DateTime's default value, DateTime.MinValue.
    /// </summary>
    public DateTime OpenTime
    {
        get { return _openTime; }
        set { _openTime = value; }
    }

    public int CapsuleSlot
    {
        get { return _capsuleSlot; }
        set { _capsuleSlot = value; }
    }

    public int CapsuleZoneId
    {
        get { return _capsuleZoneId; }
        set { _capsuleZoneId = value; }
    }
}

public class MissionCapsule
{
    /// <summary>
    /// When never set, this holds DateTime.MinValue, like the other DateTime fields in these
    /// records.
    /// </summary>
    private DateTime _timeStartDateAndTime;

    private bool _isOpen;
    private bool _isAllMissionComplete;
    
    private int _missionCompleted;
    private int _capsuleZoneId;

    public DateTime TimeStartDateAndTime
    {
        get { return _timeStartDateAndTime; }
        set { _timeStartDateAndTime = value; }
    }
    public bool IsOpen
    {
        get { return _isOpen; }
        set { _isOpen = value; }
    }

    public bool IsAllMissionComplete
    {
        get { return _isAllMissionComplete; }
        set { _isAllMissionComplete = value; }
    }

    public int MissionCompleted
    {
        get { return _missionCompleted; }
        set { _missionCompleted = value; }
    }
    public int CapsuleZoneId
    {
        get { return _capsuleZoneId; }
        set { _capsuleZoneId = value; }
    }

}


public class FreeCapsule
{
    private DateTime _timeStartDateAndTime;

    public DateTime TimeStartDateAndTime
    {
        get { return _timeStartDateAndTime; }
        set { _timeStartDateAndTime = value; }
    }
}
