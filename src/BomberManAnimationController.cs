/*
 * Plays sprite-frame animation for a character. Each direction change restarts a coroutine that
 * cycles that direction's sprites from a PlayerAnimationConfig, flipping the sprite when the
 * configured scale has x of -1. The frame interval is derived from the movement speed passed to
 * SetSpeed. A separate idle coroutine alternates two sprites of a random idle animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BomberManAnimationController : MonoBehaviour {

    public Animator animator;
    public GameObject childColorMan;
    public SpriteRenderer spriteRenderer;
    public PlayerType playerType;

    private MovementSide lastAnimationSide;
    private float animationSpeed;
    public PlayerAnimationConfig playerAnimation;
    /// <summary>
    /// Frame position shared across directions; it wraps to 0 once it reaches the current list's
    /// length.
    /// </summary>
    private int index = 0;
    public float speed;

    private void Awake() {
        
    }

    /// <summary>
    /// Loads the config for playerType and shows its first forward sprite; SetAnimationSprites does
    /// the same.
    /// </summary>
    public void SetAiAnimation(PlayerType playerType) {
        this.playerType = playerType;
        playerAnimation = AnimationManager.Instance.GetPlayerAnimConfig(playerType);
        spriteRenderer.sprite = playerAnimation.forwardSidesSprites[0];
    }

    public void SetAnimationSprites(PlayerType playerType) {
        this.playerType = playerType;
        playerAnimation = AnimationManager.Instance.GetPlayerAnimConfig(playerType);
        spriteRenderer.sprite = playerAnimation.forwardSidesSprites[0];
    }


    public void StartAnimation(MovementSide side) {
        PlayerAnimation(side);
    }

    public void SetSpeed(float speed) {
        animationSpeed = speed;
        animator.speed = speed;
    }

    /// <summary>
    /// StopCoroutine with a name only stops coroutines started by that string name, which is how
    /// PlayerAnimation starts its loop.
    /// </summary>
    void StopIdealThread() {
        StopCoroutine("WaitAndSetNormal");
        StopCoroutine("PlayCharacterAnimation");
    }

    IEnumerator WaitAndSetNormal() {
        animator.enabled = false;
        animator.SetTrigger("None");
        yield return new WaitForSeconds(3f);
        childColorMan.SetActive(false);
        // After a 3 second pause the coloured child is hidden and two sprites of a random idle
        // animation alternate forever. index flips before the wait, so each wait uses the interval
        // of the sprite shown next.
        var randomAnimation = GameManager.Instance.idelAnimations[Random.Range(0, GameManager.Instance.idelAnimations.Count)];
        var index = 0;
        while(true) {
            spriteRenderer.sprite = randomAnimation.sprites[index];
            index = index == 0 ? 1 : 0;
            yield return new WaitForSeconds(randomAnimation.spriteIntervalSpeed[index]);
        }
        
    }


    void PlayerAnimation(MovementSide side) {
        // Restarts only on a real change, so calling this every frame does not reset the loop.
        if(lastAnimationSide != side) {
            lastAnimationSide= side;
            StopIdealThread();
            StartCoroutine("PlayCharacterAnimation", side);
        }
    }

    IEnumerator PlayCharacterAnimation(MovementSide side) {
        List<Sprite> playerSprites = GetSprites(side);
        Vector3 scaleFactor = GetScaleFactor(side);
        if(scaleFactor != Vector3.zero) {
            // A zero scale, returned for NONE, leaves the flip as it was.
            spriteRenderer.flipX = scaleFactor.x == -1 ? true : false;
        }
        // Mathf.Lerp clamps t to 0..1. Speed 0.375 gives t = -0.025, clamped to 0, so the interval
        // is normalSpeed; speed 1 gives t = 0.6, which is 60% of the way toward minSpeed.
        speed = Mathf.Lerp(playerAnimation.normalSpeed, playerAnimation.minSpeed, animationSpeed - 0.4f);
        // For NONE the list is null, so the loop is skipped and the last sprite shown stays.
        while(playerSprites!=null) {
            index = index >= playerSprites.Count ? 0 : index;
            spriteRenderer.sprite = playerSprites[index++];
            yield return new WaitForSeconds(speed);
        }
    }

    List<Sprite> GetSprites(MovementSide side) {
        switch(side) {
            case MovementSide.NONE:
                return null;
            case MovementSide.LEFT:
                return playerAnimation.leftSideSprites;
            case MovementSide.RIGTH:
                return playerAnimation.rightSideSprites;
            case MovementSide.UP:
                return playerAnimation.backSidesSprites;
            case MovementSide.DOWN:
                return playerAnimation.forwardSidesSprites;
            default:
                return null;
        }
    }

    Vector3 GetScaleFactor(MovementSide side) {
        switch(side) {
            case MovementSide.LEFT:
                return playerAnimation.leftScale;
            case MovementSide.RIGTH:
                return playerAnimation.rightScale;
            case MovementSide.UP:
                return playerAnimation.backScale;
            case MovementSide.DOWN:
                return playerAnimation.forwardScale;
            default:
                return Vector3.zero;
        }
    }
}
