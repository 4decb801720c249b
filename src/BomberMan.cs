/*
 * Drives one bomber character in a two-player networked match. The local instance reads keyboard
 * or button input, moves on a grid and places bombs. A cloned remote instance replays the
 * direction, position, bomb and death messages that arrive through NetworkManager. Every instance
 * subscribes to the same static events, so each handler checks isMine to act only for the side it
 * stands for. Update sends the position and direction only when the direction changes, and both
 * instances then move by lastSide every frame, casting rays to block on obstacles and nudging
 * toward grid lines.
 */
using TAG.LocalNetwork.Peer2Peer;
using UnityEngine;
using UnityEngine.UI;

public class BomberMan : MonoBehaviour {
    [Header("BomberMan Related Parameters")]
    public bool isMine;
    public float movementSpeed;
    public LayerMask mask;
    public LayerMask wallMask;
    public float raycastDistance;
    public BomberManAnimationController bomberManAnimationController;
    /// <summary>
    /// Direction applied every frame; it is set by keys, by the public button methods or, on the
    /// remote copy, by network input.
    /// </summary>
    private MovementSide lastSide;
    /// <summary>
    /// Bombs this player has on the board; OnBomb refuses to place more once it reaches noOfBomb,
    /// and each blast event lowers it by one.
    /// </summary>
    private int placedBomb = 0;
    public GameObject bomb;
    /// <summary>
    /// Grid cell size in world units; positions are snapped or nudged to multiples of it.
    /// </summary>
    public int cellModular = 8;
    public float smoothingThreshold = 0.5f;
    public int flame_Size = 2;
    public int noOfBomb = 1;
    public float minMovementSpeed = 0.375f;
    public float maxMovementSpeed = 1f;
    /// <summary>
    /// Cross-axis nudge per 30 fps frame that lines the character up with a grid line while it
    /// moves.
    /// </summary>
    float smoothingFactor = 0.25f;
    public float speedIncrease = 0.05f;

    private void Awake() {

    }

    /// <summary>
    /// These subscriptions are paired with OnDisable, so a disabled or destroyed character stops
    /// receiving the static events.
    /// </summary>
    private void OnEnable() {
        bomberManAnimationController.SetSpeed(movementSpeed);
        EventDelegates.onBombBlast += OnBombBlast;
        NetworkManager.onNetwrokStartGame += OnStartGame;
        NetworkManager.onNetworkInputSide += OnNetworkSideInput;
        NetworkManager.onNetworkBomb += OnNetworkBomb;
        NetworkManager.onNetworkPosition += NetworkPosition;
        NetworkManager.onNetworkManKilled += OnNetworkBomberManKilled;
    }

    private void OnDisable() {
        EventDelegates.onBombBlast -= OnBombBlast;
        NetworkManager.onNetwrokStartGame -= OnStartGame;
        NetworkManager.onNetworkInputSide -= OnNetworkSideInput;
        NetworkManager.onNetworkBomb -= OnNetworkBomb;
        NetworkManager.onNetworkPosition -= NetworkPosition;
        NetworkManager.onNetworkManKilled -= OnNetworkBomberManKilled;
    }

    private void Update() {
        if(GameManager.Instance.isGameRunning) {
            if(isMine) {
                var selectedSide = GetMovementSide();
                // Sending only on a change limits network messages to direction switches; the
                // position goes out ahead of the direction so the copy starts from the same spot.
                if(lastSide != selectedSide) {
                    lastSide = selectedSide;
                    NetworkManager.Instance.SendPosition(transform.position);
                    NetworkManager.Instance.SendSideInput(lastSide);
                }
                PlaceBomb();
            }
            // This also runs for the remote copy, which moves by the last direction it received.
            bomberManAnimationController.StartAnimation(lastSide);
            MovePlayer(lastSide);
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // Only the local player decides its own death; the copy waits for
        // OnNetworkBomberManKilled. Turning off kinematic with a downward push makes it fall, and
        // disabling the collider stops further triggers.
        if(other.transform.CompareTag("BlastParticle") && isMine) {
            GameManager.Instance.isGameRunning = false;
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
            GetComponent<Collider2D>().enabled = false;
            NetworkManager.Instance.SendBomberManKilled(transform.position);
        } else if(other.transform.CompareTag("Power")) {
            ActivePowerEffect(other.transform.gameObject);
        }
    }

    /// <summary>
    /// Repeats the local death sequence on the copy, first placing it where the owner died.
    /// </summary>
    private void OnNetworkBomberManKilled(Vector3 pos) {
        if(!isMine) {
            transform.position = pos;
            GameManager.Instance.isGameRunning = false;
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
            GetComponent<Collider2D>().enabled = false;
        }
    }

    void OnBombBlast() {
        placedBomb--;
    }
    /// <summary>
    /// Each pickup raises one stat within fixed limits: bombs 1 to 10, flame size 2 to 8, and speed
    /// within its bounds. For example, 0.95 plus 0.05 gives 1.0 and then stays at maxMovementSpeed
    /// 1. The pickup is destroyed whatever its power, including BOMB_CONTROL and NONE, which change
    /// nothing.
    /// </summary>
    void ActivePowerEffect(GameObject targetWall) {
        var power = targetWall.GetComponent<BomberManPower>().power;
        switch(power) {
            case Power.EXTRA_BOMB:
                noOfBomb++;
                noOfBomb = Mathf.Clamp(noOfBomb, 1, 10);
                break;
            case Power.POWER_SIZE:
                flame_Size++;
                flame_Size = Mathf.Clamp(flame_Size, 2, 8);
                break;
            case Power.SPEED_UP:
                movementSpeed += speedIncrease;
                movementSpeed = Mathf.Clamp(movementSpeed,minMovementSpeed,maxMovementSpeed);
                bomberManAnimationController.SetSpeed(movementSpeed);
                break;
            case Power.BOMB_CONTROL:
                break;
            case Power.NONE:
                break;
            default:
                break;
        }
        Destroy(targetWall);
    }
    void PlaceBomb() {
        if(Input.GetKeyDown(KeyCode.Space)) {
            OnBomb();
        }
    }
    void MovePlayer(MovementSide side) {
        var xAsis = transform.position.x;
        var yAxis = transform.position.y;
        // Offset from the nearest grid line in cells: x = 13 gives round(1.625) - 1.625 = 2 -
        // 1.625 = 0.375, which is positive when the nearest line lies above x.
        var xValueRemainer = (int)Mathf.Round(xAsis / cellModular);
        var xRemaing = xValueRemainer - xAsis / cellModular;

        var yValueRemainer = (int)Mathf.Round(yAxis / cellModular);
        var yRemainer = yValueRemainer - yAxis / cellModular;

        // Horizontal moves pass the y offset and vertical moves pass the x offset, because
        // alignment is corrected on the axis across the motion.
        switch(side) {
            case MovementSide.NONE:
                break;
            case MovementSide.LEFT:
                MovePlayerOnSide(-transform.right, -movementSpeed, yAxis, yRemainer);
                break;
            case MovementSide.RIGTH:
                MovePlayerOnSide(transform.right, movementSpeed, yAxis, yRemainer);
                break;
            case MovementSide.UP:
                MovePlayerOnSide(transform.up, movementSpeed, xAsis, xRemaing, false);
                break;
            case MovementSide.DOWN:
                MovePlayerOnSide(-transform.up, -movementSpeed, xAsis, xRemaing, false);
                break;
            default:
                break;
        }
    }

    void MovePlayerOnSide(Vector3 side, float movementSpeed,float axis,float factor,bool isXAsis=true) {
        // hit looks ahead for blockers on mask, and hitWallMask looks ahead for walls.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, side, raycastDistance, this.mask);
        RaycastHit2D hitWallMask = Physics2D.Raycast(transform.position, side, raycastDistance, this.wallMask);
        // Because && binds tighter than ||, the move goes ahead in two cases. Either nothing on
        // mask is in front, or the thing in front is tagged Bomb, something on mask lies behind
        // (the reverse ray) and no wall is ahead. The wall ray only counts in that bomb case.
        if(!hit || ( Physics2D.Raycast(transform.position,-side,raycastDistance,mask).transform && hit.transform.CompareTag("Bomb")) && !hitWallMask) 
        {
            // Exactly on a grid line the character moves straight; otherwise it moves while being
            // nudged toward the nearest line.
            if(axis % cellModular == 0f) {

                if(!isXAsis) {
                    UpdatePosition(0,movementSpeed);
                } else {
                    UpdatePosition(movementSpeed,0);
                }
            } else  if(Mathf.Abs(factor) <= smoothingThreshold) {
                if(!isXAsis) {
                    if(factor < 0f) {
                        UpdatePosition(-smoothingFactor,movementSpeed,true);
                    } else {
                        UpdatePosition(smoothingFactor,movementSpeed,true);
                    }
                } else {
                    if(factor < 0f) {
                        UpdatePosition(movementSpeed, -smoothingFactor,false,true);
                    } else {
                        UpdatePosition(movementSpeed, smoothingFactor,false,true);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Moves by (x, y). When isForX or isForY is set, that axis is treated as a nudge toward the
    /// nearest grid line, clipped so it never passes the line.
    /// </summary>
    void UpdatePosition(float x,float y,bool isForX=false,bool isForY=false ) {
        // The steps are per frame at 30 frames a second; scaled by the frame's time they keep one speed at any frame rate.
        x *= Time.deltaTime * 30f;
        y *= Time.deltaTime * 30f;
        var pos = transform.position;
        if(isForX) {
            pos.y += y;
            if(pos.x % cellModular!=0) {
                // Nearest grid line on x; if the step would reach or pass it, only the remaining
                // gap is added, so x = 0.1 with a 0.25 step lands on 0.
                var roundedXVal = Mathf.Round(pos.x / cellModular) * cellModular;
                if(Mathf.Abs(roundedXVal - pos.x) > Mathf.Abs(x)) {
                    pos.x += x;
                } else {
                    pos.x += roundedXVal - pos.x;
                }
            }
                
        } else if(isForY) {
            pos.x += x;
            if(pos.y % cellModular!=0) {
                // Same clipping as for x: y = 3 with a -0.25 step moves to 2.75, because the gap
                // of 3 is larger than the step.
                var roundedYVal = Mathf.Round(pos.y / cellModular) * cellModular;
                if(Mathf.Abs(roundedYVal - pos.y) > Mathf.Abs(y)) {
                    pos.y += y;
                } else {
                    pos.y += roundedYVal - pos.y;
                }
            }
        } else {
            pos.x += x;
            pos.y += y;
        }
        transform.position = pos;
    }

    /// <summary>
    /// Places the bomb at the nearest cell centre, so x = 13 with cellModular 8 becomes
    /// round(1.625) * 8 = 16. Only the local player counts the bomb and sends its snapped position;
    /// a bomb placed through the copy is marked as not the local player's.
    /// </summary>
    public void OnBomb() {
        if(placedBomb < noOfBomb) {
            var pos = transform.position;
            pos.x = Mathf.Round(pos.x / cellModular) * cellModular;
            pos.y = Mathf.Round(pos.y / cellModular) * cellModular;
            var bom = Instantiate(bomb, pos, Quaternion.identity);
            bom.GetComponent<Bomb>().associatedMan = this;
            if(isMine) { 
                placedBomb++;
            }
            if(isMine) {
                NetworkManager.Instance.SendBomb(pos);
            }else {
                bom.GetComponent<Bomb>().isMine = false;
            }
        }
    }

    /// <summary>
    /// Keys are checked in a fixed order, so holding up and left together returns UP; with no key
    /// held it returns NONE and the character stops.
    /// </summary>
    private MovementSide GetMovementSide() {
        if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            return MovementSide.UP;
        if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            return MovementSide.DOWN;
        if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            return MovementSide.LEFT;
        if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            return MovementSide.RIGTH;
        return MovementSide.NONE;
    }




    #region Public Excution
    /// <summary>
    /// These let on-screen buttons set lastSide directly.
    /// </summary>
    public void OnLeft()
    {
        lastSide = MovementSide.LEFT;
        Debug.Log("LEFT");
    }

    public void OnRigth()
    {
        lastSide = MovementSide.RIGTH;
    }

    public void OnUP()
    {
        lastSide = MovementSide.UP;
    }

    public void OnDown()
    {
        lastSide = MovementSide.DOWN;
    }

    public void OnStop()
    {
        // While a second finger is still on the screen the direction is kept, so releasing one
        // button while another is held does not stop the character.
        if(Input.touchCount < 2 ) {
            lastSide = MovementSide.NONE;
        }
    }
    #endregion


    #region Network [ EVENT ]

    /// <summary>
    /// The two machines start at mirrored corners: the server at (-104, 72) and the client at (104,
    /// -72). Each clones itself at the negated position as the opponent's copy, so both screens
    /// agree on where each player stands. The server tints the clone and the client tints itself,
    /// so on both screens the client's character has its red channel removed.
    /// </summary>
    private void OnStartGame() {
        GameManager.Instance.isGameRunning = true;
        if(Network.isServer) {
            transform.position = new Vector3(-104, 72f, 0f);
            var otherMan = Instantiate(gameObject, transform.position * -1, Quaternion.identity);
            otherMan.GetComponent<BomberMan>().isMine = false;
            var objColor = otherMan.GetComponent<SpriteRenderer>();

            var color = objColor.color;
            color.r = 0;
            objColor.color = color;
        } else {
            transform.position = new Vector3(104f, -72f, 0f);
            var otherMan = Instantiate(gameObject, transform.position * -1, Quaternion.identity);
            otherMan.GetComponent<BomberMan>().isMine = false;
            var objColor = GetComponent<SpriteRenderer>();
            var color = objColor.color;
            color.r = 0;
            objColor.color = color;
        }
    }

    private void OnNetworkSideInput(MovementSide side) {
        if(!isMine) {
            lastSide = side;
        }
    }

    private void OnNetworkBomb(Vector3 pos) {
        // The position arrives already snapped to a cell by the sender's OnBomb, so the bomb is
        // placed there as is.
        if(!isMine && placedBomb < noOfBomb) {
            var bom = Instantiate(bomb, pos, Quaternion.identity);
            bom.GetComponent<Bomb>().associatedMan = this;
            bom.GetComponent<Bomb>().isMine = false;
        }
    }

    /// <summary>
    /// Snaps the copy to the sender's reported position, replacing whatever distance it covered
    /// locally.
    /// </summary>
    private  void NetworkPosition(Vector3 pos) {
        if(!isMine) {
            transform.position = pos;
        }
    }
    #endregion
}
