/*
 * Holds one network player's type, name, upgrade level, team and hero choice.
 */
using UnityEngine;

public class BManNetworkPlayer
{
	public PlayerType playerType;
    public string playerName;
    public int upgradeLevel;
    public int teamID;
    public bool isHeroSelected;
}
