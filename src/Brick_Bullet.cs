/*
 * Moves a projectile that breaks the first destructible brick it touches and vanishes on any wall
 * or after its lifetime.
 */
using UnityEngine;

public class Brick_Bullet : MonoBehaviour
{
    private Transform thisTransform;

    public Vector3 direction = Vector3.right;
    public float speed = 10.0f;
    public float totalCellsDistance = 5;
    public float eachCellTime = 0.16f;

    private void Awake()
    {
        thisTransform = transform;
        // The lifetime is fixed in Awake from the default or prefab values: 0.16 × 5 = 0.8
        // seconds.
        Destroy(gameObject, eachCellTime * totalCellsDistance);
    }

    private void Update()
    {
        thisTransform.Translate(direction * speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("DynamicWall"))
        {
            // Objects tagged DynamicWall must carry a DynamicWall component for this call.
            other.GetComponent<DynamicWall>().DestroyBrick(true);
            Destroy(gameObject);
        }

        if (other.CompareTag("StaticWall") )
        {
            Destroy(gameObject);
        }
    }
}
