/*
 * Holds store links, payout multipliers and the winner percentage. As compile-time constants,
 * their values are baked into the code that reads them.
 */
using UnityEngine;

public class BManConstants {
    public const string GOOGLE_PLAY_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.game";
    public const string IOS_APP_STORE_URL = "";

    public const int BRICKS_MULTIPLIER = 2;
    public const int POWERUPS_MULTIPLIER = 5;
    public const int MAN_KILLED_MULTIPLIER = 25;

    public const int WINNER_PERCENTAGE = 75;
}
