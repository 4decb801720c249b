/*
 * Plays a two-stage death effect. OnDeath darkens the player sprite and switches it to
 * Sprites/Icy. A coroutine then fires particles[0], waits 0.1 s, fires particles[1] and fades the
 * sprite to transparent, so the array needs at least two systems.
 */
using UnityEngine;
using System.Collections;

public class DeathFX : MonoBehaviour {

    public ParticleSystem[] particles;
    public SpriteRenderer playerSprite;

    public void OnDeath()
    {
        Color blackColor;
        blackColor = new Color();
        ColorUtility.TryParseHtmlString("#232323FF", out blackColor);
        playerSprite.color = blackColor;
        playerSprite.material.shader = Shader.Find("Sprites/Icy");
        StartCoroutine(WaitAndFade());
    }

    IEnumerator WaitAndFade()
    {
        particles[0].Play();
        yield return new WaitForSeconds(0.1f);
        particles[1].Play();
        float i = 0;
        float rate = 2;
        Color fromColor = playerSprite.color;
        Color toColor = fromColor;
        toColor.a = 0;
        // At rate 2 the loop reaches i ≥ 1 after about 0.5 s; Color.Lerp clamps t, so a last step
        // past 1 still ends fully transparent.
        while (i < 1)
        {
            i += rate * Time.deltaTime;
            playerSprite.color = Color.Lerp(fromColor, toColor, i);
            yield return 0;
        }
    }
}
