/// <summary>
/// Player and power kinds with explicit values: ten DUMB entries at 0 to 9, NORMAL at 10, special
/// powers at 11 to 34, and NONE at 35. Because the numbers are pinned, stored values stay the same
/// even if entries are reordered.
/// </summary>
[System.Serializable]
public enum PlayerType
{
	DUMB_1 = 0, 
	DUMB_2 = 1, 
	DUMB_3 = 2, 
	DUMB_4 = 3, 
	DUMB_5 = 4, 
	DUMB_6 = 5, 
	DUMB_7 = 6, 
	DUMB_8 = 7, 
	DUMB_9 = 8, 
	DUMB_10 = 9,
	NORMAL = 10, 
	SUPER_FLAME = 11, 
	UNLIMITED_BOMB = 12, 
	SUPER_SPEED = 13, 
	FIRE_MEN = 14, 
	ICE_MEN = 15, 
	WALL_PASS = 16, 
	STAR = 17,
	SLOW_MOTION = 18,
	BLACK_OUT = 19,
	SCREEN_BLINK = 20,
	BIG_BOMB = 21,
	HAMMER_HEAD =22,
	UNIVERSAL_BOMB = 23,
	SHIELD = 24,
	BOMB_BELT = 25,
	EARTHQUAKE = 26,
	MAGNET = 27,
	POWER_STEALER = 28,
	BRICK_PLACER = 29,
	BRICK_BULLET = 30,
	BOMB_BULLET = 31,
	PLAYER_BULLET = 32,
	LASER = 33,
	REVERSE_SPECIAL =34,
	NONE = 35
}
