// One per zone of the zone play; ZONE_1 is 0, so (ZoneType)zoneID is the zone at that index.
public enum ZoneType
{
    ZONE_1,
    ZONE_2,
    ZONE_3,
    ZONE_4,
    ZONE_5,
    ZONE_6,
    ZONE_7,
    ZONE_8,
    ZONE_9,
    ZONE_10,
    ZONE_11,
    ZONE_12,
    ZONE_13,
    ZONE_14,
    ZONE_15
}
