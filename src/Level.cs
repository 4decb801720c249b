/*
 * Editor-created asset holding one LevelConfig, made from the Level menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Create", menuName = "Level", order = 1)]
public class Level : ScriptableObject
{
    public LevelConfig level;
}
