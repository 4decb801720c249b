/*
 * Sizes an orthographic camera so the tile maze fits the screen and moves it sideways after a
 * target player. Awake widens the view on narrow screens, and SetRawBasedCameraSize sets the size
 * and the horizontal limits that FollowPlayer reads each Update. While the player lives, the
 * camera eases toward it. Once the player is killed, horizontal input scrolls it instead, and a
 * shake flag adds jitter until the game stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    public static MainCamera Instance;
    public Camera thisCamera;
    public float defaultSize;

    public List<float> orthoSizes;
    public float shakingDisplacement;
    public float shakingSpeed;
    public bool shake;
    public Transform targetPlayer;
    public float minX, maxX, minY, maxY;
    public Vector3 left;
    public float defaultOrthoSize = 40;
    public float mSpeed = 3f;
    public BomberManPhoton man;
    float targetValue;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
        // Lerp clamps its factor to 0..1, so aspect 1.6 or wider adds nothing and 0.6 or narrower
        // adds the full 40; at 4:3 (1.333) about 10.7 is added.
        this.GetComponent<Camera>().orthographicSize += Mathf.Lerp(0, 40f, (1.6f - this.GetComponent<Camera>().aspect));
        defaultOrthoSize = this.GetComponent<Camera>().orthographicSize;
    }

    void OnEnable()
    {
        GameManager.onGameStop += GameManager_onGameStop;
    }

    void OnDisable()
    {
        GameManager.onGameStop -= GameManager_onGameStop;
    }

    void GameManager_onGameStop(bool itsTie, int winnerViewID)
    {
        shake = false;
    }
    // Update is called once per frame
    void Update()
    {
        FollowPlayer();
    }

    public void SetOrthographicsSize(int index)
    {
        GetComponent<Camera>().orthographicSize = orthoSizes[index];
    }

    //Sets the camera size so that the grid fits on screen
    public void SetCameraSize(int noOfRow, int noOfColumn)
    {
        int tileSize = 8;
        float currentAspectRatio = Camera.main.aspect;
        float targetAspectRatio = (float)noOfColumn / (float)noOfRow;

        // Orthographic size is half the view height, so a maze that is wider in proportion than
        // the screen is fitted by width and otherwise by rows: 13 rows by 15 columns at 16:9 gives
        // 13 × 0.5 × 8 = 52.
        if (targetAspectRatio > currentAspectRatio)
        {
            Camera.main.orthographicSize = (((float)noOfColumn * tileSize) / (currentAspectRatio)) * .5f;

        }
        else
        {
            Camera.main.orthographicSize = ((float)noOfRow) * .5f * tileSize;
        }
    }

    //Sets the camera size and the Max And Min values for the camera movement
    public void SetRawBasedCameraSize(int noOfRows, int noOfColumn)
    {
        int tileSize = 8;

        Camera.main.orthographicSize = (noOfRows + 4) * .5f * tileSize;
        float height = Camera.main.orthographicSize * 2;
        float width = Camera.main.aspect * height;
        float targetRawX = ((noOfColumn + 2) / 2f) * tileSize;
        float targetColumnY = ((noOfRows + 2) / 2f) * tileSize;

        // The limit is how far the maze, plus one tile column each side, reaches past half the
        // view, plus 20: 11 rows by 41 columns at 16:9 gives size 60, width about 213 and x from
        // -85.3 to 85.3.
        minX = -(targetRawX - width / 2f + 20);
        minY = -(targetColumnY - height / 2f + 20);
        maxY = Mathf.Abs(minY);
        maxX = Mathf.Abs(minX);
        // minX of 0 is the marker FollowPlayer reads as no horizontal scrolling, used when half
        // the view already covers the maze, as with 11 rows by 21 columns at 16:9.
        if (width / 2f > targetRawX)
        {
            minX = 0;
        }
    }

    //Moves the Camera
    void FollowPlayer()
    {
        if (targetPlayer != null)
        {
            if (man == null)
                man = targetPlayer.GetComponent<BomberManPhoton>();
            Vector3 targetPos = targetPlayer.position;
            if (!man.isKilled)
            {
                // With minX at 0 the camera centres at x 0; only x is eased in, by deltaTime × 5
                // per frame, so y and z keep their values.
                targetPos.x = minX != 0 ? Mathf.Clamp(targetPos.x, minX, maxX) : 0;
                targetPos.y = Mathf.Clamp(targetPos.y, -36f, 36f);
                transform.position = Vector3.Lerp(transform.position, new Vector3(targetPos.x, transform.position.y, transform.position.z), Time.deltaTime * 5f);
            }
            else
            {
                if (minX == 0)
                {
                    targetPos.x = 0;
                }
                else
                {
                    if (InputManager.Instance.input.GetHorizontal() != 0)
                    {
                        Vector3 pos = transform.position;
                        pos.x += InputManager.Instance.input.GetHorizontal() * Time.deltaTime * mSpeed;
                        pos.x = Mathf.Clamp(pos.x, minX, maxX);
                        transform.position = pos;
                    }
                }
            }

            if (shake)
            {
                Vector3 displacement = new Vector3(Random.Range(-shakingDisplacement, shakingDisplacement), 0, 0);
                Vector3 shakePos = this.transform.position + displacement * shakingSpeed * Time.deltaTime;
                shakePos.z = transform.position.z;
                this.transform.position = shakePos;
            }
        }
    }
}
