/*
 * Holds per-character animation setup made in the Inspector: sprite lists and a scale for each
 * facing, speeds and a tint color. AnimationManager exposes the list through a static instance set
 * in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerAnimationConfig
{
    public PlayerType playerType;
    public List<Sprite> backSidesSprites;
    public Vector3 backScale;

    public List<Sprite> forwardSidesSprites;
    public Vector3 forwardScale;

    public List<Sprite> leftSideSprites;
    public Vector3 leftScale;

    public List<Sprite> rightSideSprites;
    public Vector3 rightScale;
    public float minSpeed;
    public float normalSpeed = 0.1f;
    public Color playerColor = Color.white;
}

public class AnimationManager : MonoBehaviour 
{

    public static AnimationManager Instance;
    public List<PlayerAnimationConfig> playerAnimations;

    private void Awake()
    {
        Instance = this;
    }



    public PlayerAnimationConfig GetPlayerAnimConfig(PlayerType pType)
    {
        // A linear scan returns the first config for the type, or null when none matches.
        for (int i = 0; i < playerAnimations.Count; i++)
        {
            if (playerAnimations[i].playerType == pType)
            {
                return playerAnimations[i];
            }
        }
        return null;
    }

}
