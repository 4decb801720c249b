/*
 * Draws a laser beam that turns to face its side and grows from nothing to full length over a
 * short time. It then removes itself 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Laser_Bullet : MonoBehaviour {

    private Transform thisTransform;

    public float targetScaleFactor;
    public float animationTime = 0.06f;

    /// <summary>
    /// Must be set before Start, which reads it to rotate the beam.
    /// </summary>
    public MovementSide side;

    void Awake()
    {
        thisTransform = transform;
    }

    void Start()
    {
        RotateAsPerSide();
        StartCoroutine(ScaleAnimation());
    }

    void RotateAsPerSide()
    {
        // Adds to the current z rotation rather than setting it; NONE is treated like UP (90°).
        switch (side)
        {
            case MovementSide.NONE:
                transform.eulerAngles += new Vector3(0, 0, 90);
                break;

            case MovementSide.LEFT:
                transform.eulerAngles += new Vector3(0, 0, 180);
                break;

            case MovementSide.RIGTH:
                transform.eulerAngles += new Vector3(0, 0, 0);
                break;

            case MovementSide.UP:
                transform.eulerAngles += new Vector3(0, 0, 90);
                break;

            case MovementSide.DOWN:
                transform.eulerAngles += new Vector3(0, 0, 270);
                break;

            default:
                break;
        }
    }

    IEnumerator ScaleAnimation()
    {
        float i = 0.0f;
        // With 0.06 seconds, rate is about 16.7; at 60 frames per second i rises about 0.28 a
        // frame and reaches 1 in four frames. Vector3.Lerp clamps i, so overshooting past 1 stays
        // at full size.
        float rate = 1.0f / animationTime;
        Vector3 fromScale = new Vector3(0, 15, 0);
        // The length is targetScaleFactor × 8 along x, and the height stays at 15.
        Vector3 targetScale = new Vector3(targetScaleFactor * 8, 15, 0);
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            thisTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, i);
            yield return 0;
        }

        Destroy(gameObject, 0.2f);
    }
}
