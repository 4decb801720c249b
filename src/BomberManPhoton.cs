/*
 * Drives one bomber character on a square grid whose cells are cellModular units wide. One
 * component serves three roles: the locally owned player (isMine), an AI opponent (isAIMan), and a
 * remote copy that mirrors events from the network. Each frame Update snaps the character to its
 * nearest cell and moves it along lastSide; input delegates, AI calls or network handlers set that
 * field. Trigger contacts lead into pickups, crown carrying, freezing and death, and death
 * branches on offline or online play and on the multiplayer mode. Timed powers are coroutines that
 * raise a flag, wait, then clear it, and GetMovementSpeed reads those flags. OnEnable subscribes
 * to static game and network events, OnDisable removes them, and most handlers act only when the
 * event's PlayerNo matches playerNo.
 */
using System.Collections;
using System.Collections.Generic;
using Bomberman.UI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class BomberManPhoton : MonoBehaviour
{
    public bool logData;

    public LayerMask dynamicWallMask;

    public LayerMask mask;

    public LayerMask wallMask;

    public LayerMask bombMask;

    public float raycastDistance;

    public PlayerType playerType = PlayerType.NORMAL;

    public BomberManAnimationController bomberManAnimationController;

    /// <summary>
    /// Current direction of travel. ControllMovement reads it every frame, and it is also used as
    /// an index into directions, movementSides and _angles, so its integer value must stay within
    /// those arrays.
    /// </summary>
    internal MovementSide lastSide;

    public GameObject bomb;

    /// <summary>
    /// Width of one grid cell in world units. Cell snapping computes Round(p / cellModular) *
    /// cellModular; with 8, x = 13 gives 13 / 8 = 1.625, rounds to 2, and lands on 16. The
    /// next-cell helpers step by a fixed 8.
    /// </summary>
    public int cellModular = 8;

    public bool isMine;

    public bool isAIMan;

    public PlayerNo playerNo;

    public GameObject brickBullet;

    public GameObject bombBullet;

    public GameObject playerBullet;

    public GameObject laserBullet;

    public GameObject[] powerStealFX;

    /// <summary>
    /// Last non-NONE direction, kept by SetPreviousMovementSide. It aims bullets and the laser, and
    /// drives the laser's row and column walk, so a character standing still still fires the way it
    /// last faced.
    /// </summary>
    internal MovementSide previousSide = MovementSide.RIGTH;

    /// <summary>
    /// Largest distance, measured in cells, that the character may sit off the nearest grid line
    /// and still move. At that distance the cross axis is nudged back by smoothingFactor; further
    /// off, the grid-line mover makes no move at all.
    /// </summary>
    public float smoothingThreshold = 0.5f;

    public float speedIncrease = 0.05f;

    public int flame_Size = 2;

    public int noOfBomb = 1;

    public float movementSpeed;

    public float wallThrouthPowerTime = 20f;

    public bool isMaxFlameSize;

    public bool isMaxBomb;

    public bool isMaxSpeed;

    /// <summary>
    /// Speed returned by GetMovementSpeed while isMaxSpeed is set. It takes priority over both slow
    /// motion and freezing.
    /// </summary>
    internal float superMovementSpeed;

    public bool isFireMan;

    public bool isIceMan;

    public bool isFreezedByIceMan;

    public bool canMoveWallThrough;

    public bool canMoveBombThrough;

    public bool isStarPower;

    public bool isSlawMotion;

    public bool isBlackOut;

    public bool isEarthQuakeShaking;

    public bool isBigBomb;

    internal int bigBombStrength;

    public bool isHammerHead;

    public bool isUniversalBomb;

    public bool isBombBelt;

    /// <summary>
    /// Largest number of extra bombs a bomb belt lays behind the character.
    /// GenerateBombBeltPrediction and GenerateBombBelt both use it, so the preview length matches
    /// the bombs that are really placed.
    /// </summary>
    internal int bombBeltStrength;

    public bool isPowerStealer;

    public bool isBrickPlacer;

    public bool isBrickBullet;

    public bool isBombBullet;

    public bool isPlayerBullet;

    public bool isLaser;

    public GameObject goMyCrown;

    public bool hasCrown;

    public GameObject freezedImage;

    public Transform specialPowers;

    public GameObject shield;

    public PlayerInfo playerInfo;

    /// <summary>
    /// Cleared after this character drops the crown, so it does not pick the crown straight back up
    /// while still overlapping it. OnTriggerExit2D for the crown sets it again.
    /// </summary>
    public bool canTakeCrown = true;

    public SpriteRenderer childMan;

    /// <summary>
    /// Once set, Update stops moving the character and GenerateBomb and PlaceBrick refuse to act.
    /// Respawn handlers clear it.
    /// </summary>
    internal bool isKilled;

    public Color bombBlastParticleColor;

    public float minMovementSpeed = 0.375f;

    public float maxMovementSpeed = 1f;

    public int playerKilledByMe;

    /// <summary>
    /// Number of this character's bombs still waiting to blow up. GenerateBomb increments it and
    /// OnBombBlast decrements it, and OnBomb and HasBomb compare it with noOfBomb. Bombs laid by
    /// the belt or received over the network do not change it.
    /// </summary>
    private int placedBomb;

    private bool isInWall;

    public bool isShield;

    /// <summary>
    /// Hits the shield can still absorb. ActiveShield sets it to 1, and each absorbed hit
    /// decrements it in DeactiveShield or DeactiveNetworkPlayerShield; the shield turns off only
    /// when it reaches zero.
    /// </summary>
    internal int shieldStrength;

    private bool isInvisible;

    /// <summary>
    /// Charges that ActiveInvisible consumes; with zero charges the call does nothing.
    /// </summary>
    private int invisibles;

    private int shields;

    internal float slowMotionTime = 30f;

    /// <summary>
    /// While set, OnMovementInput flips every direction through GetReverseSide. The reverse power
    /// UI events turn it on and off.
    /// </summary>
    private bool isReversePowerActive;

    /// <summary>
    /// Marks the character that collected the reverse power. The reverse handlers skip it, so only
    /// opponents get their controls flipped; OnReversePowerTimeOver clears it.
    /// </summary>
    private bool isReversePowerActivatedByMe;

    public float slowMotionMovementSpeed = 0.1f;

    private bool isSlowMotionRunning;

    public float smoothingFactor = 0.25f;

    public GameObject playerIndicator;

    private float timeInterval = 0.025f;

    /// <summary>
    /// Z rotations for the bomb belt preview, indexed by (int)lastSide. The positions follow the
    /// same order as directions and movementSides: NONE, LEFT, RIGTH, UP, DOWN.
    /// </summary>
    private int[] _angles = new int[] { 0, 90, -90, 0, 180 };

    public Slider powerProgressSlider;

    private Transform _bombBeltPrediction;

    private Collider2D otherCollider;

    public Vector3 myCell;

    public bool canPlayerMoveOnThisSide;

    /// <summary>
    /// Row and column of myCell, filled in by GridGenerator.UpdateMyRowColumn; index 0 is the row
    /// and index 1 the column. BreakWallsWithLaser walks the grid from here, and moving UP lowers
    /// the row.
    /// </summary>
    public int[] myRowColumn = new int[] { 1, 1 };

    /// <summary>
    /// Roughly one frame's duration at 60 fps. Time.deltaTime / fpsFactor60 comes to about 1 at 60
    /// fps and about 2 at 30 fps, which scales the closeness thresholds to the frame length.
    /// </summary>
    private float fpsFactor60 = 0.017f;

    /// <summary>
    /// Unit vectors indexed by (int)MovementSide, used by GetDirectionBasedOnMovementSide. Index 0
    /// is zero, so NONE yields no offset and the next cell equals the current cell.
    /// </summary>
    private List<Vector3> directions = new List<Vector3>() {Vector3.zero , -Vector3.right ,  Vector3.right , Vector3.up , Vector3.down}; 

    public float reloadTime = 1f;

    /// <summary>
    /// Cooldown gate shared by all four shot types: brick bullet, bomb bullet, player bullet and
    /// laser. Each shot clears it for reloadTime seconds through FireBrickBulletWaitTime.
    /// </summary>
    private bool canFireBullet = true;

    private float movementSpeed_BeforeSteal;

    private int noOfBombs_BeforeSteal;

    private int flameSize_BeforeSteal;

	/// <summary>
	/// Same vectors and order as directions. MovePlayerOnSide and ControllAiPlayer use it for the
	/// per-frame step.
	/// </summary>
	private Vector3[] movementSides = new Vector3[] { Vector3.zero, -Vector3.right, Vector3.right, Vector3.up, -Vector3.up };

    /// <summary>
    /// Number of cells the laser reaches. BreakWallsWithLaser checks that many cells ahead, and the
    /// laser visual is scaled with brickStrength - 1.
    /// </summary>
    public int brickStrength;

    public bool HasCrown
    {
        get
        {
            return hasCrown;
        }
        // Every assignment goes through this setter. It shows or hides the crown object on the
        // character and shows or hides the crown-taken banner with this player's team and name, so
        // assign the property, not the backing field.
        set
        {
            hasCrown = value;

            goMyCrown.SetActive(value);
            if(value)
            {
                Bomberman.UI.UIManager.Instance.crownTakenView.ShowView(playerInfo.teamID, playerInfo.playerName.text);
            }
            else
            {
                Bomberman.UI.UIManager.Instance.crownTakenView.HideView();
            }
        }
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Computes myCell and myRowColumn before the first Update, so bomb placement and grid
        // checks have a valid cell from the first frame.
        UpdateMyProperties();
    }

    void OnEnable()
    {
        isInWall = false;
		// Syncs the animation playback rate with the current speed each time the component is
		// re-enabled.
		bomberManAnimationController.SetSpeed(movementSpeed);

        // Each subscription below has a matching removal in OnDisable. A new event must be added
        // to both, or a disabled or destroyed character would keep receiving static events.
        MultiPlayerGameManager.onNetworkBomb += OnNetworkBomb;
        MultiPlayerGameManager.onNetworkBrick += OnNetworkBrick;
        MultiPlayerGameManager.onNetworkBrickBullet += OnNetworkBrickBullet;
        MultiPlayerGameManager.onNetworkBombBullet += OnNetworkBombBullet;
        MultiPlayerGameManager.onNetworkPlayerBullet += OnNetorkPlayerBullet;
        MultiPlayerGameManager.onNetworkLaserBullet += OnNetworkLaserBullet;
        MultiPlayerGameManager.onNetworkPositionAndSide += OnNetworkPostionAndSie;
        MultiPlayerGameManager.onNetworkManKilled += OnNetworkBomberManKilled;
        MultiPlayerGameManager.onNetworkPowerUpdate += OnNetworkPowerUpdate;
        MultiPlayerGameManager.onNetworkPlayerDisconnect += OnNetworkPlayerDisconnected;

        MultiPlayerGameManager.onNetworkShieldActive += OnNetworkShieldActive;
        MultiPlayerGameManager.onNetworkInvisibleActive += OnNetworkInvisibleActive;
        MultiPlayerGameManager.onNetworkShieldDeactivation += OnNetworkShieldDeactivation;
        MultiPlayerGameManager.onSlowMotion += OnSlowMotion;
        MultiPlayerGameManager.onNetworkCrownDrop += MultiPlayerGameManager_onNetworkCrownDrop;

        ReversePowerUI.onReverseStartCounterAnimationOver += OnReverseStartCounterAnimationOver;
        ReversePowerTimer.onReversePowerTimeOver += OnReversePowerTimeOver;
        GameManager.onGameStop += OnGameStop;
        GameManager.onActiveShield += OnActiveShield;
        GameManager.onInvisibilityPower += OnInvisibilityPower;
        GameManager.onRespawnPlayer += GameManager_onRespawnPlayer;
        MultiPlayerGameManager.onNetworkRespawnPlayer += MultiPlayerGameManager_onNetworkRespawnPlayer;
        MultiPlayerGameManager.onMixCharacterPower += MultiPlayerGameManager_onMixCharacterPower;
    }

    void OnDisable()
    {
        MultiPlayerGameManager.onNetworkBomb -= OnNetworkBomb;
        MultiPlayerGameManager.onNetworkBrick -= OnNetworkBrick;
        MultiPlayerGameManager.onNetworkBrickBullet -= OnNetworkBrickBullet;
        MultiPlayerGameManager.onNetworkBombBullet -= OnNetworkBombBullet;
        MultiPlayerGameManager.onNetworkPlayerBullet -= OnNetorkPlayerBullet;
        MultiPlayerGameManager.onNetworkLaserBullet -= OnNetworkLaserBullet;
        MultiPlayerGameManager.onNetworkManKilled -= OnNetworkBomberManKilled;
        MultiPlayerGameManager.onNetworkPositionAndSide -= OnNetworkPostionAndSie;
        MultiPlayerGameManager.onNetworkPowerUpdate -= OnNetworkPowerUpdate;
        MultiPlayerGameManager.onNetworkPlayerDisconnect -= OnNetworkPlayerDisconnected;
        MultiPlayerGameManager.onNetworkInvisibleActive -= OnNetworkInvisibleActive;
        ReversePowerUI.onReverseStartCounterAnimationOver -= OnReverseStartCounterAnimationOver;

        MultiPlayerGameManager.onNetworkShieldDeactivation -= OnNetworkShieldDeactivation;
        MultiPlayerGameManager.onNetworkShieldActive -= OnNetworkShieldActive;
        MultiPlayerGameManager.onSlowMotion -= OnSlowMotion;
        MultiPlayerGameManager.onNetworkCrownDrop -= MultiPlayerGameManager_onNetworkCrownDrop;

        ReversePowerTimer.onReversePowerTimeOver -= OnReversePowerTimeOver;
        GameManager.onGameStop -= OnGameStop;
        GameManager.onActiveShield -= OnActiveShield;

        GameManager.onInvisibilityPower -= OnInvisibilityPower;
        GameManager.onRespawnPlayer -= GameManager_onRespawnPlayer;
        MultiPlayerGameManager.onNetworkRespawnPlayer -= MultiPlayerGameManager_onNetworkRespawnPlayer;
        MultiPlayerGameManager.onMixCharacterPower -= MultiPlayerGameManager_onMixCharacterPower;
        // The input delegates are added in SetupInputDelagates rather than in OnEnable, but they
        // are removed here; RemoveInputDelagates only acts when isMine.
        RemoveInputDelagates();
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
        }
        else
        {
        }
    }

    void Update()
    {
        if (powerProgressSlider != null)
        {
        }
        // Dead characters neither move nor update the belt preview; their bodies are left to the
        // physics forces applied on death.
        if (isKilled == false)
        {
            ControllMovement();
            GenerateBombBeltPrediction();
        }
    }

    public void GenerateBombBeltPrediction()
    {
        // The preview shows where GenerateBombBelt would lay bombs: behind the character, opposite
        // to lastSide, stopping at the first cell that is not empty. When lastSide is NONE and the
        // belt is active, neither branch runs and the preview keeps its last shape.
        if (isBombBelt && lastSide != MovementSide.NONE)
        {
            Vector3 direction = GetDirectionBasedOnMovementSide(GetReverseSide(lastSide));
            Vector3 cell = GetMyCell() + (direction * cellModular);
            if (_bombBeltPrediction == null)
            {
                // Created once and parented to the character with zero local offset, so it follows
                // the character with no per-frame repositioning.
                _bombBeltPrediction = Instantiate(GameManager.Instance.bombBeltPrediction).transform;
                _bombBeltPrediction.parent = transform;
                _bombBeltPrediction.localPosition = Vector3.zero;
            }
            int cellCount = 0;
            for (int i = 0; i < bombBeltStrength; i++)
            {
                if (GridGenerator.Instance.IsEmptyCell(cell))
                {
                    cellCount++;
                    cell += (direction * cellModular);
                }
                else
                {
                    break;
                }
            }
            // The length covers the free cells plus the character's own cell. Example:
            // bombBeltStrength 3, moving RIGTH from (16,16): cells (8,16) and (0,16) are empty and
            // (-8,16) is not, so cellCount is 2 and the y scale is 0.125 * 3.
            _bombBeltPrediction.localScale = new Vector3(0.125f, 0.125f * (cellCount+1), 0.125f);
            _bombBeltPrediction.localEulerAngles = new Vector3(0, 0, _angles[(int)lastSide]);
        }
        else if (!isBombBelt && _bombBeltPrediction != null)
        {
            // Only the belt turning off removes the preview. The next time the belt is active, a
            // new preview is instantiated.
            Destroy(_bombBeltPrediction.gameObject);
        }
    }

    private void OfflineKilled(Collider2D other)
    {
        // With a shield up, the hit is absorbed, and the shield turns off only once shieldStrength
        // reaches zero.
        if (!isShield)
        {
            if (isAIMan)
            {
                // An AI death updates the kill tally, removes this character from the live AI
                // list, and notifies listeners before the body is played out and destroyed.
                GameManager.Instance.totalAiKilled++;
                GameManager.Instance.aiPlayers.Remove(this);
                GameManager.Instance.OnAiDestroy();
                GameManager.RaiseOnAIKilled();
                OnAiKilled(other.transform);
            }
            else
            {
                // A human player offline gets a revive prompt instead of dying at once; the
                // outcome is decided in OnRevive or OnReviveNo.
                ShowReviveOption(other);
            }
        }
        else
        {
            StartCoroutine(DeactiveShield(0.32f));
        }
    }

    private void ShowReviveOption(Collider2D other)
    {
        // The killer's collider is kept so that OnReviveNo, which runs later from the UI, can
        // still pass the killer transform on.
        otherCollider = other;
        Bomberman.UI.UIManager.Instance.reviveView.ShowView(OnRevive, OnReviveNo);
    }

    public void OnReviveNo()
    {
        Debug.Log("No");
        LevelManager.Instance.OnPlayerDestroy();
        GameManager.RaiseOnPlayerDie();
        // Declining the revive ends the human player in the same way as an AI death: the body
        // falls and the object is destroyed after a delay.
        OnAiKilled(otherCollider.transform);
    }

    public void OnRevive()
    {
        // The coroutine is started and stopped by name so that a repeated revive restarts the
        // three-second window instead of stacking a second one.
        StopCoroutine("DeactiveTriggerForTime");
        StartCoroutine("DeactiveTriggerForTime" ,3);
    }

    public void StopReviveTrigger()
    {
        StopCoroutine("DeactiveTriggerForTime");
    }

    IEnumerator DeactiveTriggerForTime(int second)
    {
        // OnPlayerKilled ignores hits while isStarPower is set, so this works as a short
        // invulnerability window.
        isStarPower = true;

        yield return new WaitForSeconds(second);

        isStarPower = false;
    }

    private void OnlineKilled(Collider2D other)
    {
        Debug.Log("KILLED");
        // Only the owning client decides its own death; remote copies die when the network kill
        // message arrives in OnNetworkBomberManKilled. The isKilled check stops a second hit from
        // being handled twice.
        if (isMine && !isKilled)
        {
            if (!isShield)
            {
                OnKilled(other.transform);
            }
            else
            {
                StartCoroutine(DeactiveShield(0.32f));
            }
        }
    }

    public void OnPlayerKilled(Collider2D other)
    {
        // Hits are ignored once the game has stopped and during the revive invulnerability window.
        if (GameManager.Instance.isGameRunning && !isStarPower)
        {
            if (GameManager.Instance.gameMode == GameMode.OFFLINE)
            {
                OfflineKilled(other);
            }
            else
            {
                OnlineKilled(other);
            }
        }
    }

    private void OnTriggerCrown(Collider2D other)
    {
        if(canTakeCrown)
        {
            other.gameObject.SetActive(false);
            // The carrier must reach the other team's home: team 0 activates homes 1, and any
            // other team id activates homes 0.
            if (playerInfo.teamID == 0)
            {
                GridGenerator.Instance.ActiveHomes(1);
            }
            else
            {
                GridGenerator.Instance.ActiveHomes(0);
            }

            HasCrown = true;
        }
    }

    /// <summary>
    /// Contacts are dispatched by tag, and only the first matching branch runs.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.CompareTag("PowerStealer"))
        {
            OnPowerStealed(other);
        }
        else if (other.transform.CompareTag("Crown"))
        {
            OnTriggerCrown(other);
        }
        else if(other.transform.CompareTag("Home"))
        {
            if(HasCrown)
            {
                // Reaching a home wins only while carrying the crown; the crown carrier's view id
                // is stored before the win is declared.
                Debug.Log("Team : " + (playerInfo.teamID + 1) + " Win The Game.");
                GameManager.Instance.crownPlayerViewID = MultiPlayerGameManager.Instance.GetViewID(playerNo);
                GameManager.Instance.DeclareWinnerTeam(playerInfo.teamID);
            }
        }
        else if (other.transform.CompareTag("BlastParticle") || other.transform.CompareTag("FireMan"))
        {
            OnPlayerKilled(other);
        }
        else if (other.transform.CompareTag("Power"))
        {
            ActivePowerEffect(other.transform.gameObject);
        }
        else if (other.transform.CompareTag("IceMan") && !isFreezedByIceMan)
        {
            StopCoroutine("FreezForTime");
            // The freeze length comes from the IceMan object's XPowerValueAttachment, cast to int,
            // so 4.9 becomes 4 seconds. A character that is already frozen is not refrozen,
            // because of the check on isFreezedByIceMan.
            StartCoroutine("FreezForTime", (int)other.gameObject.GetComponent<XPowerValueAttachment>().value);
        }
        else if (other.transform.CompareTag("Soul"))
        {
            GetGhost(other.transform.gameObject);
        }
        else if (other.transform.CompareTag("Coin"))
        {
            CollectCoin(other.gameObject);
        }
        else if (other.transform.CompareTag("StaticKillerWall"))
        {
            Debug.Log("Static Killer Wall");
            if (GameManager.Instance.gameMode == GameMode.OFFLINE)
            {
                OfflineKilled(other);
            }
            else
            {
                OnlineKilled(other);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.transform.CompareTag("Bomb") && isMine)
        {
            var dir = GetMovementSide();
        }
        else if(other.transform.CompareTag("Crown"))
        {
            // Leaving the crown's collider allows the crown to be picked up again after this
            // character dropped it.
            canTakeCrown = true;
        }
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.transform.CompareTag("DynamicWall"))
        {
            isInWall = true;
        }
    }

    private void ActiveMixPowerThread(PlayerType pType,float powerTime, float powerStrength)
    {
        // SpecialPower decides the effect from the character type, duration and strength; this
        // class only forwards the values.
        SpecialPower.Instance.AddPower(this,pType,  powerTime, powerStrength);
    }

    /// <summary>
    /// Started by name from OnTriggerEnter2D so it can be stopped and restarted. GetMovementSpeed
    /// returns 0 while isFreezedByIceMan is set, unless max speed is active.
    /// </summary>
    IEnumerator FreezForTime(int timeInSeconds)
    {
        isFreezedByIceMan = true;
        freezedImage.SetActive(true);
        yield return new WaitForSeconds(timeInSeconds);
        isFreezedByIceMan = false;
        freezedImage.SetActive(false);

    }

    private IEnumerator ActiveMaxFlamePower(int timeInSeconds)
    {
        // The marker child is created only when the power is not already active, so triggering it
        // again does not add a second copy. mixPowers index 0 is the max flame marker.
        if(!isMaxFlameSize)
        {
            GameObject maxFlame = Instantiate(GameManager.Instance.mixPowers[0]);
            maxFlame.name = "MaxFlamePower";
            maxFlame.transform.parent = transform;
            maxFlame.transform.localPosition = Vector3.zero;
            maxFlame.transform.localScale = Vector3.one;
        }
        isMaxFlameSize = true;

        yield return new WaitForSeconds(timeInSeconds);
        isMaxFlameSize = false;
        // The child is found by the name given above, so that string and this lookup must stay
        // equal.
        Destroy(transform.FindChild("MaxFlamePower").gameObject);

    }

    private IEnumerator ActiveWallPassPower(int timeInSeconds)
    {
        if (!canMoveWallThrough)
        {
            // mixPowers index 5 is the wall pass marker. While canMoveWallThrough is set, the
            // movement checks let the character pass dynamic walls.
            GameObject wallPass = Instantiate(GameManager.Instance.mixPowers[5]);
            wallPass.name = "WallPass";
            wallPass.transform.parent = transform;
            wallPass.transform.localPosition = Vector3.zero;
            wallPass.transform.localScale = Vector3.one;
        }
        canMoveWallThrough = true;

        yield return new WaitForSeconds(timeInSeconds);
        canMoveWallThrough = false;
        Destroy(transform.FindChild("WallPass").gameObject);
    }

    private IEnumerator ActiveMaxBombPower(int timeInSeconds)
    {
        if(!isMaxBomb)
        {
            // mixPowers index 1 is the max bomb marker; it is removed by the name "MaxBombPower".
            GameObject maxBomb = Instantiate(GameManager.Instance.mixPowers[1]);
            maxBomb.name = "MaxBombPower";
            maxBomb.transform.parent = transform;
            maxBomb.transform.localPosition = Vector3.zero;
            maxBomb.transform.localScale = Vector3.one;
        }
        isMaxBomb = true;
        yield return new WaitForSeconds(timeInSeconds);
        isMaxBomb = false;
        Destroy(transform.FindChild("MaxBombPower").gameObject);

    }

    private IEnumerator ActiveMaxSpeedPower(int timeInSeconds)
    {
        if(!isMaxSpeed)
        {
            // mixPowers index 2 is the max speed marker. While isMaxSpeed is set, GetMovementSpeed
            // returns superMovementSpeed.
            GameObject maxSpeed = Instantiate(GameManager.Instance.mixPowers[2]);
            maxSpeed.name = "MaxSpeedPower";
            maxSpeed.transform.parent = transform;
            maxSpeed.transform.localPosition = Vector3.zero;
            maxSpeed.transform.localScale = Vector3.one;
        }
        isMaxSpeed = true;
        yield return new WaitForSeconds(timeInSeconds);
        isMaxSpeed = false;
        Destroy(transform.FindChild("MaxSpeedPower").gameObject);
    }

    private IEnumerator ActiveFireManPower(int timeInSeconds)
    {
        if (!isFireMan)
        {
            GameObject fireMan = Instantiate(GameManager.Instance.mixPowers[3]);
            fireMan.name = "FireMan";
            fireMan.transform.parent = transform;
            fireMan.transform.localPosition = Vector3.zero;
            fireMan.transform.localScale = Vector3.one;
            // A BlastParticles component tied to this character is attached to the aura, so
            // contact with the aura is handled through the blast component owned by this
            // character.
            BlastParticles bp = fireMan.AddComponent<BlastParticles>();
            bp.InitializeFireMan(this);
        }
        isFireMan = true;

        yield return new WaitForSeconds(timeInSeconds);
        isFireMan = false;
        Destroy(transform.FindChild("FireMan").gameObject);
    }
    private IEnumerator ActiveIceManPower(int timeInSeconds)
    {
        if (!isIceMan)
        {
            GameObject IceMan = Instantiate(GameManager.Instance.mixPowers[4]);
            IceMan.name = "IceMan";
            IceMan.transform.parent = transform;
            IceMan.transform.localPosition = Vector3.zero;
            IceMan.transform.localScale = Vector3.one;
            // The ice aura uses the same BlastParticles initializer as the fire aura. mixPowers
            // index 4 is the ice marker.
            BlastParticles bp = IceMan.AddComponent<BlastParticles>();
            bp.InitializeFireMan(this);
        }
        isIceMan = true;

        yield return new WaitForSeconds(timeInSeconds);
        isIceMan = false;
        Destroy(transform.FindChild("IceMan").gameObject);
    }

    /// <summary>
    /// Grows the scale from 8 to 40 and back to 8, each half taking `time` seconds with rate = 1 /
    /// time. With time 0.5 the rate is 2, so each half lasts about half a second; the final line
    /// pins the scale at 8.
    /// </summary>
    private IEnumerator ScalAnimation(float time)
    {
        float i = 0.0f;
        float rate = (1.0f / time);
        Vector3 fromRotation = transform.localScale;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.one * 8f, Vector3.one * 40f, i);
            yield return 0;
        }
        i = 0;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.one * 40f, Vector3.one * 8f, i);
            yield return 0;
        }
        transform.localScale = Vector3.one * 8f;
    }

    /// <summary>
    /// Moves the character to the world origin while scaling it from 1 to 50 over `time` seconds,
    /// then hides its name panel and shows the win text, worded for the local player or for the
    /// named winner.
    /// </summary>
    private IEnumerator GameWinAnimation(float time)
    {
        float i = 0.0f;
        float rate = 1.0f / time;
        var fromPos = transform.position;

        //Show win Animation here
        bomberManAnimationController.StartAnimation(MovementSide.DOWN);

        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            transform.position = Vector3.Lerp(fromPos, Vector3.zero, i);
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 50f, i);
            yield return 0;
        }
        // The name text's grandparent is the whole name panel, so that is the object hidden.
        playerInfo.playerName.transform.parent.parent.gameObject.SetActive(false);
        UIManager.Instance.winText.gameObject.SetActive(true);
        if (isMine)
        {
            UIManager.Instance.winText.text = "You Won The Game.";
        }
        else
        {
            UIManager.Instance.winText.text = playerInfo.playerName.text + " Won The Game.";
        }

    }

    private IEnumerator DeactiveShield(float time)
    {
        // Each absorbed hit costs one strength point. When strength is still above zero nothing
        // else happens and the shield stays on.
        shieldStrength--;
        Debug.Log("DeactiveShield reduce strength "+ shieldStrength);
        if (shieldStrength == 0)
        {
            if(GameManager.Instance.gameMode == GameMode.ONLINE)
            {
                // Online, the owner tells the other clients first, and they run
                // DeactiveNetworkPlayerShield for their copy of this character.
                MultiPlayerGameManager.Instance.SendShieldDeactivation(playerNo);
            }
            // The short wait keeps the shield up briefly after the hit before it turns off.
            yield return new WaitForSeconds(time);
            isShield = false;
            shield.SetActive(false);
            if(isAIMan == false)
            {
                // AI characters do not use ShieldPower, so only human players dispose of it.
                GetComponent<ShieldPower>().Dispose();
            }
        }
    }

    /// <summary>
    /// Mirror of DeactiveShield for a remote copy. It sends nothing back over the network and
    /// always disposes ShieldPower.
    /// </summary>
    private IEnumerator DeactiveNetworkPlayerShield(float time)
    {
        shieldStrength--;
        Debug.Log("DeactiveNetworkPlayerShield reduce strength "+ shieldStrength);
        if (shieldStrength == 0)
        {
            yield return new WaitForSeconds(time);
            isShield = false;
            shield.SetActive(false);
                GetComponent<ShieldPower>().Dispose();
        }
    }

    /// <summary>
    /// Full hiding, used on copies this client does not own: the body sprite, child sprite, name,
    /// special power children and shield are hidden for 15 seconds. Afterwards the sprites, name
    /// and power children are shown again.
    /// </summary>
    private IEnumerator Invisible()
    {
        isInvisible = true;

        SpriteRenderer sp = transform.GetComponent<SpriteRenderer>();
        sp.enabled = false;

        childMan.enabled = false;
        playerInfo.ShowPlayerName(false);
        specialPowers.gameObject.SetActive(false);
        shield.SetActive(false);
        yield return new WaitForSeconds(15);

        sp.enabled = true;

        childMan.enabled = true;
        playerInfo.ShowPlayerName(true);

        isInvisible = false;
        specialPowers.gameObject.SetActive(true);
    }

    /// <summary>
    /// The owner gets a Blink effect instead of disappearing, so it can still see its own character
    /// during the same 15 seconds.
    /// </summary>
    private IEnumerator InvisiblePlayer()
    {
        GetComponent<Blink>().enabled = true;
        yield return new WaitForSeconds(15);

        GetComponent<Blink>().DisableThread();
    }

    IEnumerator StartSlowMotion()
    {
        Debug.Log("Slow Stared");
        isSlowMotionRunning = true;

		// The animation speed is updated at both edges of the slow motion, because
		// GetMovementSpeed changes its result while isSlowMotionRunning is set.
		bomberManAnimationController.SetSpeed(GetMovementSpeed () );

        yield return new WaitForSeconds(slowMotionTime);
       
        isSlowMotionRunning = false;

		bomberManAnimationController.SetSpeed(GetMovementSpeed () );
    }

    /// <summary>
    /// The first matching rule wins: max speed, then slow motion, then frozen (0), then normal
    /// speed. So a character with max speed is neither slowed nor frozen. Example: isMaxSpeed
    /// false, slow motion running with slowMotionMovementSpeed 0.2, gives 0.2 even when the
    /// character is also frozen.
    /// </summary>
    private float GetMovementSpeed()
    {
        if(isMaxSpeed)
        {
            return superMovementSpeed;
        }
        if(isSlowMotionRunning)
        {
            return slowMotionMovementSpeed;
        }
        else if(isFreezedByIceMan)
        {
            return 0;
        }
        return movementSpeed;
    }

    void ControllMovement()
    {
        // The cell is refreshed first so that the blocking checks below use the cell the character
        // is in during this frame.
        UpdateMyProperties();
        // The last real facing is stored before moving, so bullets still aim correctly after the
        // character stops.
        SetPreviousMovementSide(lastSide);

        bomberManAnimationController.StartAnimation(lastSide);

        if(!isAIMan)
        {
            // Human players move through ControllPlayer, which also slides them around corners; AI
            // characters use the grid-line mover in MovePlayer.
            ControllPlayer(lastSide);
        }
        else
        {
            MovePlayer(lastSide);
        }
        ApplySoundEffect();
    }

    public MovementSide GetReverseSide(MovementSide side)
    {
        switch(side)
        {
            case MovementSide.LEFT:
                return MovementSide.RIGTH;
            case MovementSide.RIGTH:
                return MovementSide.LEFT;
            case MovementSide.UP:
                return MovementSide.DOWN;
            case MovementSide.DOWN:
                return MovementSide.UP;
            default:
                // NONE, and any value outside the four directions, maps to NONE.
                return MovementSide.NONE;
        }
    }

    void ActivePower()
    {
        if (isMine)
        {
            // Keyboard shortcuts for shield and invisibility, honored only on the owned character.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                ActiveShield();
            }
            else if (Input.GetKeyDown(KeyCode.X))
            {
                ActiveInvisible();
            }
        }
    }

    void ApplySoundEffect()
    {
        if(isMine)
        {
            // The running sound follows the owner's movement and stops whenever the game is not
            // running, even if a direction is still held.
            if(lastSide == MovementSide.NONE || !GameManager.Instance.isGameRunning)
            {
                SoundManager.Instance.StopPlayRunning();
            }
            else
            {
                SoundManager.Instance.PlayRunning();
            }
        }
    }

    void SetInitialPowerValues()
    {
        // Reads this player's Photon custom properties by view id and adds starting upgrades. The
        // values are unboxed with (int), so they must be stored as ints; any other numeric type
        // throws an InvalidCastException. Example: InitialSpeed 2 with speedIncrease 0.05 adds 0.1
        // to movementSpeed.
        var viewID = MultiPlayerGameManager.Instance.GetViewID(playerNo);
        var properties = MultiPlayerGameManager.Instance.GetPlayerByViewID(viewID).customProperties;
        if(properties != null)
        {
            if (properties.ContainsKey("InitialSpeed"))
            {
                movementSpeed += speedIncrease * (int)properties["InitialSpeed"];
            }
            if (properties.ContainsKey("InitialBomb"))
            {
                noOfBomb += (int)properties["InitialBomb"];
            }
            if (properties.ContainsKey("InitialFlame"))
            {
                flame_Size += (int)properties["InitialFlame"];
            }
        }
    }

    public void SetInitialPowerUpgrade()
    {
        // Applies saved upgrade levels for this playerType. Nothing here clamps the results; the
        // clamping lives in the pickup effects.
        movementSpeed += speedIncrease * PlayerData.Instance.PlayerProgress.GetSpeedUpgradeValue(playerType);
        noOfBomb += PlayerData.Instance.PlayerProgress.GetBombUpgradeValue(playerType);
        flame_Size += PlayerData.Instance.PlayerProgress.GetFlameUpgradeValue(playerType);
        Debug.Log("Upgrading Values");
    }
    /// <summary>
    /// One upgrade count raises all three stats. Example: upgrade 2 adds 0.1 speed (with
    /// speedIncrease 0.05), 2 bombs and 2 flame size.
    /// </summary>
    public void SetInitialUpgradePowerValues(int upgrade)
    {
        movementSpeed += speedIncrease * upgrade;
        noOfBomb += upgrade;
        flame_Size += upgrade;
    }

    void MultiPlayerGameManager_onNetworkCrownDrop(Vector3 crownPos, PlayerNo playerNo)
    {
        // Remote mirror of OnDropCrown: the crown reappears at the position sent by its dropper,
        // all homes turn off, and this copy cannot retake the crown until it leaves the crown's
        // collider.
        if(this.playerNo == playerNo)
        {
            HasCrown = false;
            GridGenerator.Instance.gamePlayCrown.SetActive(true);
            GridGenerator.Instance.gamePlayCrown.transform.localPosition = crownPos;
            GridGenerator.Instance.DeactiveAllHomes();
            canTakeCrown = false;
        }
    }

    private void OnNetworkPlayerKilled(Vector3 pos)
    {
        // Death of a remote copy, split by mode. A mode not listed here leaves the copy untouched.
        switch(GameManager.Instance.multiplayerGameMode)
        {
            case MultiplayerGameMode.DEATH_MODE:
                NetworkKilledInDeathMode(pos);
                break;
            case MultiplayerGameMode.TEAM:
                NetworkKilledInTeamMode(pos);
                break;
            case MultiplayerGameMode.RESPAWN_MODE:
                NetworkKilledInRespawnMode(pos);
                break;
        }

    }

    void NetworkKilledInRespawnMode(Vector3 pos)
    {
        // In respawn mode every death costs the victim one point, matching OnRespwanModeKilled on
        // the owner's side.
        playerKilledByMe--;
        SoundManager.Instance.PlayPlayerDie();
        transform.position = pos;
        GetComponent<Rigidbody2D>().isKinematic = false;
        // The kinematic flag is cleared and a strong downward force applied, so the body falls off
        // screen. The collider is disabled so the falling body triggers nothing.
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
        GetComponent<Collider2D>().enabled = false;
        isKilled = true;

        pos.x = (Mathf.Round(pos.x / cellModular) * cellModular);
        pos.y = (Mathf.Round(pos.y / cellModular) * cellModular);
        playerInfo.ShowPlayerName(false);
    }

    void NetworkKilledInDeathMode(Vector3 pos)
    {
        SoundManager.Instance.PlayPlayerDie();
        transform.position = pos;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
        GetComponent<Collider2D>().enabled = false;
        isKilled = true;

        // Death mode has no respawn, so the winner check runs and the object is destroyed after 3
        // seconds; the ghost is placed on the snapped cell.
        GameManager.Instance.CheckForWinner();

        pos.x = (Mathf.Round(pos.x / cellModular) * cellModular);
        pos.y = (Mathf.Round(pos.y / cellModular) * cellModular);
        GameManager.Instance.GenerateGhost(pos);
        Destroy(gameObject, 3f);
    }

    void NetworkKilledInTeamMode(Vector3 pos)
    {
        SoundManager.Instance.PlayPlayerDie();
        transform.position = pos;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
        GetComponent<Collider2D>().enabled = false;
        isKilled = true;

        GameManager.Instance.CheckForWinner();

        // A crown carried by the dead copy is dropped at its current cell and the homes are turned
        // off, as on the owner's side.
        if(HasCrown)
        {
            HasCrown = false;
            GridGenerator.Instance.gamePlayCrown.SetActive(true);
            GridGenerator.Instance.gamePlayCrown.transform.localPosition = GetMyCell();
            GridGenerator.Instance.DeactiveAllHomes();
        }

        pos.x = (Mathf.Round(pos.x / cellModular) * cellModular);
        pos.y = (Mathf.Round(pos.y / cellModular) * cellModular);
        GameManager.Instance.GenerateGhost(pos);
        Destroy(gameObject, 3f);
    }

    private void OnKilled(Transform killer)
    {
        // Owner-side death, split by multiplayer mode. Each handler sends the kill to the other
        // clients.
        switch (GameManager.Instance.multiplayerGameMode)
        {
            case MultiplayerGameMode.DEATH_MODE:
                OnDeathModeKilled(killer);
                break;
            case MultiplayerGameMode.TEAM:
                OnTeamModeKilled(killer);
                break;
            case MultiplayerGameMode.RESPAWN_MODE:
                OnRespwanModeKilled(killer);
                break;
        }

    }

    /// <summary>
    /// Base stats used at respawn: one bomb, flame size 2, minimum speed, no shield.
    /// </summary>
    void SetDefaultPowerUps()
    {
        isShield = false;
        shield.SetActive(false);
        noOfBomb = 1;
        flame_Size = 2;
        movementSpeed = minMovementSpeed;
    }

    private void GameManager_onRespawnPlayer(PlayerNo pNo)
    {
        if(pNo == playerNo && GameManager.Instance.isGameRunning)
        {
            isKilled = false;
            // The owner picks a random spawn point; Random.Range with int bounds excludes the
            // upper bound, so the index runs from 0 to viewIDs.Count - 1. photonPositions
            // therefore needs at least that many entries.
            transform.localPosition = MultiPlayerGameManager.Instance.photonPositions[Random.Range(0, MultiPlayerGameManager.Instance.viewIDs.Count)];
            // The chosen position is broadcast so every remote copy respawns at the same spot.
            MultiPlayerGameManager.Instance.SendRepwanPlayer(playerNo ,transform.localPosition);
            StartCoroutine(RespwanMeThread());
        }
    }

    private void MultiPlayerGameManager_onNetworkRespawnPlayer(PlayerNo no, Vector3 pos)
    {
        if(no == playerNo)
        {
            isKilled = false;
            transform.localPosition = pos;
            StartCoroutine(RespwanMeThread());
        }
    }

    private void MultiPlayerGameManager_onMixCharacterPower(PlayerNo pNo, int playerType, float powerTime, float powerStrength)
    {
        if(playerNo == pNo)
        {
            // The power type arrives over the network as an int and is cast back to PlayerType.
            ActiveMixPowerThread((PlayerType)playerType , powerTime , powerStrength);
        }
    }

    private IEnumerator RespwanMeThread()
    {
        // Respawn protection: the character is drawn at 25% alpha and made kinematic so the death
        // force no longer moves it. The collider stays off for 2 seconds, so nothing can hit the
        // character in that time, and then comes back on at full opacity.
        SetDefaultPowerUps();
        var thisRenderer = GetComponent<SpriteRenderer>();
        Color c = thisRenderer.color;
        c.a = 0.25f;
        thisRenderer.color = c;
        GetComponent<Rigidbody2D>().isKinematic = true;
        yield return new WaitForSeconds(2f);
        c.a = 1f;
        thisRenderer.color = c;
        GetComponent<Collider2D>().enabled = true;
        playerInfo.ShowPlayerName(true);

    }

    void OnRespwanModeKilled(Transform killer)
    {
        // The victim always loses one point. The killer gains one only when it is a different
        // player, so a player killed by its own bomb nets minus one.
        playerKilledByMe--;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
        GetComponent<Collider2D>().enabled = false;
        StartCoroutine(PushBodyAtRandom());
        isKilled = true;
        var bp = killer.GetComponent<BlastParticles>();
        // The killer is found through the BlastParticles on the object that hit; without one the
        // kill is reported as WALLKILLER.
        var personWhoHitMe = bp != null ? bp.associatedMan : null;
        if(personWhoHitMe != null && personWhoHitMe.playerNo != this.playerNo)
        {
            personWhoHitMe.playerKilledByMe++;
        }
        MultiPlayerGameManager.Instance.SendBomberManKilled(transform.position, playerNo , personWhoHitMe != null ? personWhoHitMe.playerNo : PlayerNo.WALLKILLER);
        GameManager.RaiseOnPlayerDie();
        SoundManager.Instance.PlayPlayerDie();
        Vector3 pos = transform.position;
        pos.x = (Mathf.Round(pos.x / cellModular) * cellModular);
        pos.y = (Mathf.Round(pos.y / cellModular) * cellModular);

        // The respawn is scheduled after 10 to 14 whole seconds, because the int form of
        // Random.Range excludes 15.
        GameManager.Instance.RespawnMeAfterTime(playerNo, Random.Range(10,15));
        playerInfo.ShowPlayerName(false);

    }

    void OnDeathModeKilled(Transform killer)
    {
        // The game is stopped on this client at once, which also stops this player's input
        // handlers.
        GameManager.Instance.isGameRunning = false;
        GetComponent<Collider2D>().enabled = false;
        StartCoroutine(PushBodyAtRandom());
        isKilled = true;
        if(killer.GetComponent<BlastParticles>() != null)
        {
            // When a BlastParticles component is present, its associatedMan is read without a null
            // check, so every blast component that can kill needs its owner set.
            MultiPlayerGameManager.Instance.SendBomberManKilled(transform.position, playerNo, killer.GetComponent<BlastParticles>().associatedMan.playerNo);
        }
        else
        {
            MultiPlayerGameManager.Instance.SendBomberManKilled(transform.position, playerNo, PlayerNo.WALLKILLER);
        }
        GameManager.RaiseOnPlayerDie();
        SoundManager.Instance.PlayPlayerDie();
        GameManager.Instance.CheckForWinner();

        GetComponent<DeathFX>().OnDeath();

        Vector3 pos = transform.position;
        pos.x = (Mathf.Round(pos.x / cellModular) * cellModular);
        pos.y = (Mathf.Round(pos.y / cellModular) * cellModular);
        playerInfo.ShowPlayerName(false);

    }

    void OnTeamModeKilled(Transform killer)
    {
        GameManager.Instance.isGameRunning = false;
        GetComponent<Collider2D>().enabled = false;
        StartCoroutine(PushBodyAtRandom());
        isKilled = true;
        if (killer.GetComponent<BlastParticles>() != null)
        {
            MultiPlayerGameManager.Instance.SendBomberManKilled(transform.position, playerNo, killer.GetComponent<BlastParticles>().associatedMan.playerNo);
        }
        else
        {
            MultiPlayerGameManager.Instance.SendBomberManKilled(transform.position, playerNo, PlayerNo.WALLKILLER);
        }
        GameManager.RaiseOnPlayerDie();
        SoundManager.Instance.PlayPlayerDie();
        GameManager.Instance.CheckForWinner();



        GetComponent<DeathFX>().OnDeath();
        Vector3 pos = transform.position;
        pos.x = (Mathf.Round(pos.x / cellModular) * cellModular);
        pos.y = (Mathf.Round(pos.y / cellModular) * cellModular);
        // A dying crown carrier drops the crown on its current cell, as in the network handler.
        if (HasCrown)
        {
            HasCrown = false;
            GridGenerator.Instance.gamePlayCrown.SetActive(true);
            GridGenerator.Instance.gamePlayCrown.transform.localPosition = GetMyCell();
            GridGenerator.Instance.DeactiveAllHomes();
        }
        playerInfo.ShowPlayerName(false);
    }

    void OnAiKilled(Transform killer)
    {
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * -5000f);
        GetComponent<Collider2D>().enabled = false;
        StartCoroutine(PushBodyAtRandom());
        isKilled = true;
        // Disabling this component stops Update, so the body no longer steers, while coroutines
        // such as PushBodyAtRandom keep running until the object is destroyed 10 seconds later.
        enabled = false;
        if (isAIMan)
        {
            GetComponent<BomberManAI>().enabled = false;
        }
        Destroy(gameObject, 10f);

    }

    IEnumerator PushBodyAtRandom()
    {
        // Endless loop that nudges the falling body sideways and downward every 0.1 to 0.5
        // seconds. It ends only when the GameObject is destroyed or deactivated.
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
            GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-1f, 1f), 1) * -100f);
        }
    }

    public void ActiveShield()
    {
        isShield = true;
        // A new shield always has strength 1, so one hit removes it. The shield visual stays
        // hidden while the character is invisible.
        shieldStrength = 1;
        if(!isInvisible)
        {
            shield.SetActive(true);
        }
    }

    void ActiveInvisible()
    {
        // Consumes one charge. The owner gets the blinking version and other copies are hidden
        // fully; the update is then sent to the other clients.
        if (!isInvisible && invisibles > 0)
        {
            if (!isMine)
            {
                StopCoroutine("Invisible");
                StartCoroutine("Invisible");
            }
            else
            {
                StopCoroutine("InvisiblePlayer");
                StartCoroutine("InvisiblePlayer");
            }
            invisibles--;
            MultiPlayerGameManager.Instance.SendPowerUpdate(Power.INVISIBLE, playerNo);
        }
    }
    private void CollectCoin(GameObject coin)
    {
        coin.GetComponent<BonusCoin>().MoveToTop();
        GameManager.RaiseOnBonusCoinCollected();
    }

    public void ActivePowerEffect(GameObject powerUp)
    {
        Power power = powerUp.GetComponent<BomberManPower>().power;
        // Characters whose type is below NORMAL cannot use MIX pickups; every other pickup, and
        // every pickup for types at NORMAL or above, applies. Only the owner plays the pickup
        // sound and raises the pickup event.
        if(playerType >= PlayerType.NORMAL || power != Power.MIX)
        {
            if(isMine)
            {
                SoundManager.Instance.PlayPowerCollect(power == Power.MIX);
                GameManager.RaiseOnPowerUpCollect(power);
            }
            switch (power)
            {
                case Power.EXTRA_BOMB:
                    SetExtraBombEffect();
                    break;
                case Power.POWER_SIZE:
                    SetPowerSizeEffect();
                    break;
                case Power.SPEED_UP:
                    SetSpeedUpEffect();
                    break;
                case Power.SHIELD:
                    SetShielEffect();
                    break;
                case Power.REVERSE_CONTROL:
                    SetReverseControlEffect();
                    break;
                case Power.WALL_XRAY:
                    SetXRayEffect();
                    break;
                case Power.INVISIBLE:
                    SetInvisibleEffect();
                    break;
                case Power.SLAWMOTION:
                    SetSlowMotionEffect();
                    break;
                case Power.AD:
                    OnCollectAdPower();
                    break;
                case Power.MIX:
                    ApplyMixPower();
                    break;
                default:
                    break;
            }
            // Every applied pickup plays its collect animation toward this character.
            powerUp.GetComponent<BomberManPower>().AnimatePowerEffect(transform);
        }
        else if (playerType < PlayerType.NORMAL)
        {
            // A MIX pickup touched by a lower type plays a separate animation and grants nothing.
            powerUp.GetComponent<BomberManPower>().AnimatePowerPickByDumb();
        }
    }

    /// <summary>
    /// Same effects as ActivePowerEffect for pickups pulled in by a magnet, with the magnet
    /// animation. A MIX pickup reaching a lower type is ignored here, with no animation.
    /// </summary>
    public void MagnetPower(GameObject powerUp)
    {
        Power power = powerUp.GetComponent<BomberManPower>().power;
        if (playerType >= PlayerType.NORMAL || power != Power.MIX)
        {

            if (isMine)
            {
                SoundManager.Instance.PlayPowerCollect(power == Power.MIX);
                GameManager.RaiseOnPowerUpCollect(power);
            }
            switch (power)
            {
                case Power.EXTRA_BOMB:
                    SetExtraBombEffect();
                    break;
                case Power.POWER_SIZE:
                    SetPowerSizeEffect();
                    break;
                case Power.SPEED_UP:
                    SetSpeedUpEffect();
                    break;
                case Power.SHIELD:
                    SetShielEffect();
                    break;
                case Power.REVERSE_CONTROL:
                    SetReverseControlEffect();
                    break;
                case Power.WALL_XRAY:
                    SetXRayEffect();
                    break;
                case Power.INVISIBLE:
                    SetInvisibleEffect();
                    break;
                case Power.SLAWMOTION:
                    SetSlowMotionEffect();
                    break;
                case Power.AD:
                    OnCollectAdPower();
                    break;
                case Power.MIX:
                    ApplyMixPower();
                    break;
                default:
                    break;
            }
            powerUp.GetComponent<BomberManPower>().AnimateMagnetPowerEffect(transform);
        }
    }

    private void GetGhost(GameObject soul)
    {
        Destroy(soul);
        if (isMine)
        {
            // Only the owner's soul count is raised, so remote copies picking up souls do not add
            // to the local saved count.
            DataManager.NoOfSouls++;
        }
    }

    private void SetSlowMotionEffect()
    {
        if (isMine)
        {
            var time = PlayerData.Instance.PlayerProgress.GetXPowerTimeUpgradeValue(playerType);
            var power = PlayerData.Instance.PlayerProgress.GetXPowerStrengthUpgradeValue(playerType);

            // Slow motion affects everyone except the collector: OnSlowMotion ignores the sender's
            // own PlayerNo. Duration and strength come from the collector's upgrades.
            MultiPlayerGameManager.Instance.SendSlowMotionPower(playerNo, time, power);
        }
    }

    private void ApplyMixPower()
    {
        if (isMine)
        {
            var time = PlayerData.Instance.PlayerProgress.GetXPowerTimeUpgradeValue(playerType);
            var power = PlayerData.Instance.PlayerProgress.GetXPowerStrengthUpgradeValue(playerType);
            // The owner uses its upgrade values and broadcasts them when online. An AI uses
            // level-0 values from the global config and does not broadcast.
            ActiveMixPowerThread(playerType , time , power);
            if(GameManager.Instance.gameMode == GameMode.ONLINE)
            {
                MultiPlayerGameManager.Instance.SendMixCharacterPower(playerNo, (int)playerType,time, power);
            }
        }
        else if(isAIMan)
        {
            var level = 0;
            var time = GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[playerType][level].XPowerTime;
            var power = GlobalConfig.Instance.PlayerUpgradeData.PlayerNewUpgrades[playerType][level].XPowerStrength;
            ActiveMixPowerThread(playerType, time, power);
        }
    }

    private void SetExtraBombEffect()
    {
        noOfBomb++;
        // The bomb count is held between 1 and 20.
        noOfBomb = Mathf.Clamp(noOfBomb, 1, 20);
    }

    private void SetPowerSizeEffect()
    {
        flame_Size++;
        // The flame size is held between 2 and 20, and listeners are told so they can react.
        flame_Size = Mathf.Clamp(flame_Size, 2, 20);
        EventDelegates.RaiseOnFlameSizeIncrease();
    }

    private void SetSpeedUpEffect()
    {
        movementSpeed += speedIncrease;
        // Example: 0.375 + 0.05 = 0.425, held within minMovementSpeed and maxMovementSpeed, and
        // the animation speed is refreshed.
        movementSpeed = Mathf.Clamp(movementSpeed, minMovementSpeed, maxMovementSpeed);
		bomberManAnimationController.SetSpeed(GetMovementSpeed());
    }

    public void OnCollectAdPower()
    {
        if (isMine)
        {
            // Only the owner takes the ad power. Its stats change later, when AdPower calls
            // OnAdPowerUse.
            AdPower.Instance.OnCollect(OnAdPowerUse);
        }

    }

    private void OnAdPowerUse(AdPowerData adPowerData)
    {
        noOfBomb += adPowerData.bomb;
        noOfBomb = Mathf.Clamp(noOfBomb, 1, 20);

        flame_Size += adPowerData.size;
        flame_Size = Mathf.Clamp(flame_Size, 2, 20);
        EventDelegates.RaiseOnFlameSizeIncrease();


        // The speed bonus is counted in steps of speedIncrease; for example, 3 gives +0.15 before
        // the clamp.
        movementSpeed += speedIncrease * adPowerData.speed;
        movementSpeed = Mathf.Clamp(movementSpeed, minMovementSpeed, maxMovementSpeed);
		bomberManAnimationController.SetSpeed(GetMovementSpeed());
    }


    public void SetShielEffect()
    {
        // Remote copies do not raise their own shield from a pickup; they receive it through the
        // network shield events instead.
        if (isMine || isAIMan)
        {
            OnActiveShield();
        }
    }

    private void SetReverseControlEffect()
    {

        // The collector's own reverse handlers skip while this flag is set, so the reversal lands
        // only on opponents.
        isReversePowerActivatedByMe = true;
        if (GameManager.Instance.gameMode == GameMode.ONLINE)
        {
            MultiPlayerGameManager.Instance.SendReverseControlPower(playerNo);
        }

    }

    private void SetXRayEffect()
    {
        if (isMine)
        {
            GameManager.RaiseOnWallXRayPower(40f);
        }
    }

    private void SetInvisibleEffect()
    {
        // Pickup version of invisibility: it uses no charge and sends nothing over the network.
        // Owned characters blink and other copies are hidden.
        if (!isMine)
        {
            StopCoroutine("Invisible");
            StartCoroutine("Invisible");
        }
        else
        {
            StopCoroutine("InvisiblePlayer");
            StartCoroutine("InvisiblePlayer");

        }
    }

    void PlaceBomb()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnBomb();
        }
    }

    void MovePlayer(MovementSide side)
    {
        float speed = GetMovementSpeed();
        float positionx = transform.position.x;
        float positiony = transform.position.y;
        // Measures how far the character sits from the nearest grid line, in cells. Example: x =
        // 13 with cellModular 8 gives 13 / 8 = 1.625, rounding to 2, so xFactor = 0.375.
        // Horizontal moves pass the y offset and vertical moves pass the x offset.
        int factorX = (int)Mathf.Round(positionx / cellModular);
        float xFactor = factorX - (positionx / cellModular);
        int factorY = (int)Mathf.Round(positiony / cellModular);
        float yFactor = factorY - (positiony / cellModular);
        switch (side)
        {
            case MovementSide.NONE:
                break;
            case MovementSide.LEFT:
                MovePlayerOnSide(-transform.right, -speed, positiony, yFactor, true);
                break;
            case MovementSide.RIGTH:
                // This call leaves isXAsis at its default of true, which matches the LEFT call.
                MovePlayerOnSide(transform.right, speed, positiony, yFactor);
                break;
            case MovementSide.UP:
                MovePlayerOnSide(transform.up, speed, positionx, xFactor, false);
                break;
            case MovementSide.DOWN:
                MovePlayerOnSide(-transform.up, -speed, positionx, xFactor, false);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// AI-style stepping with a blocking check. canPlayerMoveOnThisSide records whether the
    /// requested side was open this frame.
    /// </summary>
    void ControllAiPlayer(MovementSide side)
    {
        canPlayerMoveOnThisSide = false;
        float speed = GetMovementSpeed() * 5f;
        if (CanMoveOnNextCell(side))
        {
            canPlayerMoveOnThisSide = true;
            var cell = GetNextMovingCell(side);
            var target = movementSides[(int)side];
            var p = transform.position;
            p.x += target.x * speed;
            p.y += target.y * speed;
            if (side == MovementSide.LEFT || side == MovementSide.RIGTH)
            {
                p.y = cell.y;
            }
            else if (side == MovementSide.UP || side == MovementSide.DOWN)
            {
                p.x = cell.x;
            }
            p.y = Mathf.Lerp(transform.position.y, p.y, Time.deltaTime * 10f);
            p.x = Mathf.Lerp(transform.position.x, p.x, Time.deltaTime * 10f);
            transform.position = p;
        }
    }

	void MovePlayerOnSide(MovementSide side)
    {
        // The target step is speed * 5 along the side, and the cross axis is set to the next
        // cell's line. Both axes are then eased by deltaTime * 10. Example: speed 0.375 gives a
        // 1.875 target; at 60 fps the factor is about 0.167, so the character moves about 0.31
        // units per frame and closes about a sixth of any cross-axis offset.
        float speed = GetMovementSpeed() * 5f;
        
		var cell = GetNextMovingCell(side);
		var target = movementSides[(int)side];
		var p = transform.position;
		p.x += target.x * speed;
		p.y += target.y * speed;
        if(side == MovementSide.LEFT || side == MovementSide.RIGTH)
        {
			p.y = cell.y;
        }else if(side == MovementSide.UP || side == MovementSide.DOWN)
        {
			p.x = cell.x;
        }
		p.y = Mathf.Lerp(transform.position.y, p.y, Time.deltaTime * 10f);
		p.x = Mathf.Lerp(transform.position.x, p.x, Time.deltaTime * 10f);
		transform.position = p;
    }

    bool CanAutoMoveOnThisSide(MovementSide nextMovingSide , MovementSide nextToNextMovementSide, Vector3 nextNextCell)
    {
        // A corner slide is allowed only when the side cell is open and, from that cell, the
        // originally requested direction is open too.
        if (CanMoveOnNextCell(nextMovingSide) && CanMoveOnNextCell(nextToNextMovementSide , nextNextCell))
        {
            return true;
        }
        return false;
    }

    void ControllPlayer(MovementSide side)
    {
		// The corner threshold grows with speed, from 1 unit at minimum speed to 2 at maximum.
		// Example: speed 0.6875 with a 0.375 to 1 range gives (0.6875 - 0.375) / 0.625 = 0.5, so
		// the threshold is 1.5.
		float moveSpeed = Mathf.Clamp(GetMovementSpeed(), minMovementSpeed, maxMovementSpeed);
		float smoothThreshold = Mathf.Lerp(1f, 2f, (moveSpeed - minMovementSpeed) / (maxMovementSpeed - minMovementSpeed));

        canPlayerMoveOnThisSide = false;
        if (CanMoveOnNextCell(side))
        {
            canPlayerMoveOnThisSide = true;
            MovePlayerOnSide(side);
        }
        else
        {
            // When blocked while moving sideways but sitting more than the threshold above the
            // cell center, the character slides up toward a gap, if the gap exists.
            if ((side == MovementSide.LEFT || side == MovementSide.RIGTH) && transform.position.y - myCell.y > smoothThreshold)
            {
				Vector3 nextMovingCell = GetNextMovingCell(MovementSide.UP);
				if (CanAutoMoveOnThisSide(MovementSide.UP, side, nextMovingCell))
				{
					MovePlayerOnSide(MovementSide.UP);
				}
			}
			else if ((side == MovementSide.LEFT || side == MovementSide.RIGTH) && transform.position.y - myCell.y < -smoothThreshold)
			{
				Vector3 nextMovingCell = GetNextMovingCell(MovementSide.DOWN);
				if (CanAutoMoveOnThisSide(MovementSide.DOWN, side, nextMovingCell))
				{
					MovePlayerOnSide(MovementSide.DOWN);
				}
			}
			else if ((side == MovementSide.UP || side == MovementSide.DOWN) && transform.position.x - myCell.x < -smoothThreshold)
			{
				Vector3 nextMovingCell = GetNextMovingCell(MovementSide.LEFT);
				if (CanAutoMoveOnThisSide(MovementSide.LEFT, side, nextMovingCell))
				{
					MovePlayerOnSide(MovementSide.LEFT);
				}
			}
			else if ((side == MovementSide.UP || side == MovementSide.DOWN) && transform.position.x - myCell.x > smoothThreshold)
			{
				Vector3 nextMovingCell = GetNextMovingCell(MovementSide.RIGTH);
				if (CanAutoMoveOnThisSide(MovementSide.RIGTH, side, nextMovingCell))
				{
					MovePlayerOnSide(MovementSide.RIGTH);
				}
			}
        }
    }

    void MovePlayerOnSide(Vector3 side, float movementSpeed, float axis, float factor, bool isXAsis = true)
    {

        // The speed passed in is scaled by 5 per frame before use. canPlayerMoveOnThisSide reports
        // whether lastSide was open.
        movementSpeed = movementSpeed * 5f;
        canPlayerMoveOnThisSide = false;
        if (CanMoveOnNextCell())
        {
            canPlayerMoveOnThisSide = true;
            // Exactly on a grid line on the cross axis, the character moves straight along its
            // side.
            if (axis % cellModular == 0)
            {
                if (isXAsis == false)
                {
                    UpdateXYPosition(0, movementSpeed);
                }
                else
                {
                    UpdateXYPosition(movementSpeed, 0);
                }
            }
            else if (Mathf.Abs(factor) <= smoothingThreshold)
            {
                if (isXAsis == false)
                {
                    if (factor < 0)
                    {
                        UpdateXPosition(-smoothingFactor, movementSpeed);
                    }
                    else
                    {
                        UpdateXPosition(smoothingFactor, movementSpeed);
                    }
                }
                else
                {
                    if (factor < 0)
                    {
                        UpdateYPosition(movementSpeed, -smoothingFactor);
                    }
                    else
                    {
                        UpdateYPosition(movementSpeed, smoothingFactor);
                    }
                }
            }
        }
    }

    bool CanMoveOnNextCell(MovementSide side)
    {
        Vector3 nextCell = GetNextMovingCell(side);
        float distance = Vector3.Distance(transform.localPosition, nextCell);
        // && binds tighter than ||, so a bomb blocks only without bomb pass, while a wall blocks
        // on its own. Both checks also require the next cell to be close enough; see
        // IsNextCellHasWall.
        if (IsNextCellHasBomb(distance, nextCell) && !canMoveBombThrough || IsNextCellHasWall(distance , nextCell))
        {
            return false;
        }
        return true;

    }

    bool CanMoveOnNextCell(MovementSide side, Vector3 fromCell)
    {
        var nextCell = GetNextMovingCell(side, fromCell);
        float distance = Vector3.Distance(transform.localPosition, nextCell);
        // Purely grid-based test from an arbitrary cell, with no distance limit. It is used to
        // check the cell beyond a corner, where the character is not yet close.
        if (GridGenerator.Instance.IsBombCell(nextCell) && !canMoveBombThrough || GridGenerator.Instance.IsStaticCell(nextCell) || (GridGenerator.Instance.IsDynamicWallCell(nextCell) && !canMoveWallThrough))
        {
            return false;
        }
        return true;
    }

    bool IsNextCellHasWall(float distance, Vector3 nextCell)
    {
        // The next cell blocks only once its center is within this distance: cellModular (8) for
        // AI and 9 for humans. Standing on the own cell's center, the next cell is 8 away and
        // blocked; a human approaching from behind stops about one unit before its own center,
        // while an AI stops exactly on it.
        float thresHold = isAIMan ? cellModular : (cellModular + 1f);
        if ((GridGenerator.Instance.IsStaticCell(nextCell)) || IsThereNormalWall(nextCell))
        {
            if (distance <= thresHold)
            {
                return true;
            }
        }
        return false;
    }

    bool IsThereNormalWall(Vector3 nextCell)
    {
        if (GridGenerator.Instance.IsDynamicWallCell(nextCell))
        {
            // With wall pass, only dynamic walls that are not "normal" still block.
            if (canMoveWallThrough)
            {
                return !GridGenerator.Instance.IsNormalDynamicWallCell(nextCell);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the cell ahead along lastSide. Its wall test treats every dynamic wall as passable
    /// under wall pass, unlike IsThereNormalWall.
    /// </summary>
    bool CanMoveOnNextCell()
    {
        var nextCell = GetMyNextMovingCell();
        float distance = Vector3.Distance(transform.localPosition, nextCell);
        if (IsNextCellHasBomb(distance, nextCell) && !canMoveBombThrough || IsNextCellHasWall(distance))
        {
            return false;
        }
        return true;
    }

    bool IsNextCellHasBomb(float distance, Vector3 nextCell)
    {
        float thresHold = isAIMan ? cellModular : (cellModular + 1f);
        if (GridGenerator.Instance.IsBombCell(nextCell))
        {
            if ( distance <= thresHold)
            {
                return true;
            }
        }
        return false;
    }

    bool IsNextCellHasWall(float distance)
    {
        var nextCell = GetMyNextMovingCell();
        float thresHold = isAIMan ? cellModular : (cellModular + 1f);
        if (GridGenerator.Instance.IsStaticCell(nextCell) || (GridGenerator.Instance.IsDynamicWallCell(nextCell) && !canMoveWallThrough))
        {
            if (distance <= thresHold)
            {
                return true;
            }
        }
        return false;
    }

    bool CanMoveFromBomb(Vector3 side)
    {
        // Four rays from the center and one probe ahead, all limited to bombMask. The result is
        // true only when all four rays hit the same bomb, meaning the character stands on it, and
        // the forward probe either hits nothing or hits that same bomb.
        RaycastHit2D hitToTarget = Physics2D.Raycast(transform.position + side * raycastDistance, side, (raycastDistance / 2f), bombMask);

        RaycastHit2D hitLeft = Physics2D.Raycast(transform.position, Vector3.right, raycastDistance, bombMask);
        RaycastHit2D hitRigth = Physics2D.Raycast(transform.position, -Vector3.right, raycastDistance, bombMask);
        RaycastHit2D hitUp = Physics2D.Raycast(transform.position, Vector3.up, raycastDistance, bombMask);
        RaycastHit2D hitDown = Physics2D.Raycast(transform.position, -Vector3.up, raycastDistance, bombMask);

        if (hitLeft && hitRigth && hitUp && hitDown)
        {
            if ((hitLeft.transform == hitRigth.transform) && (hitUp.transform == hitDown.transform) && (hitLeft.transform == hitUp.transform))
            {
                if (hitToTarget)
                {
                    if (hitToTarget.transform == hitDown.transform)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }

            }

        }
        return false;
    }

    void UpdateXPosition(float x, float y)
    {
        if (logData)
        {
            Debug.Log("Only  X : " + x);
        }
        Vector3 p = transform.position;
        // The full step is taken along y, while x is pulled toward the nearest grid line by at
        // most x. Example: p.x = 13 with a nearest line at 16 gives a difference of 3, so it moves
        // 0.25; at 15.9 it moves the remaining 0.1 and lands exactly. When the difference is
        // negative it is never greater than x, so it is applied whole.
        p.y += y;
        if (p.x % cellModular != 0f)
        {
            float nearstX = Mathf.Round(p.x / cellModular) * cellModular;
            p.x += (nearstX - p.x) > x ? x : nearstX - p.x;
        }

        Vector3 pcheck = p;
        // Only the main axis is eased; the cross-axis nudge above is applied directly.
        pcheck.y = Mathf.Lerp(transform.position.y, p.y, Time.deltaTime * 10f);
        // For AI only, a move into a cell that is neither empty nor a dynamic wall is dropped and
        // logged. Human moves always apply.
        if (!GridGenerator.Instance.IsEmptyCell(GetCell(pcheck)) && !GridGenerator.Instance.IsDynamicWallCell(GetCell(pcheck)) && isAIMan)
        {
            Debug.Log("Here Is Problem : " + GetCell(pcheck) + " Pos : " + transform.localPosition);
        }
        else
        {
            transform.position = pcheck;
        }
    }

    void UpdateYPosition(float x, float y)
    {
        if (logData)
        {
            Debug.Log("Only  Y : " + y);
        }
        Vector3 p = transform.position;

        // Mirror of UpdateXPosition: the full step is taken along x, y is pulled toward its grid
        // line, and only x is eased.
        p.x += x;
        if (p.y % cellModular != 0f)
        {
            float nearstY = Mathf.Round(p.y / cellModular) * cellModular;
            p.y += (nearstY - p.y) > y ? y : nearstY - p.y;
        }

        Vector3 pcheck = p;
        pcheck.x = Mathf.Lerp(transform.position.x, p.x, Time.deltaTime * 10f);
        if (!GridGenerator.Instance.IsEmptyCell(GetCell(pcheck)) && !GridGenerator.Instance.IsDynamicWallCell(GetCell(pcheck)) && isAIMan)
        {
            Debug.Log("Here Is Problem : " + GetCell(pcheck) + " Pos : " + transform.localPosition);
        }
        else
        {
            transform.position = pcheck;
        }

    }

    void UpdateXYPosition(float x, float y)
    {
        if (logData)
        {
            Debug.Log("X: " + x + " Y : " + y);
        }
        // Moves both axes by the given amounts, eased by deltaTime * 10, with the same AI-only
        // cell guard.
        Vector3 p = transform.position;
        p.x += x;
        p.y += y;

        Vector3 pCheck = p;
        pCheck.x = Mathf.Lerp(transform.position.x, p.x, Time.deltaTime * 10f);
        pCheck.y = Mathf.Lerp(transform.position.y, p.y, Time.deltaTime * 10f);
        if (!GridGenerator.Instance.IsEmptyCell(GetCell(pCheck)) && !GridGenerator.Instance.IsDynamicWallCell(GetCell(pCheck)) && isAIMan)
        {
            Debug.Log("Here Is Problem : " + GetCell(pCheck) + " Pos : " + transform.localPosition);
        }
        else
        {
            transform.position = pCheck;
        }
    }

    MovementSide GetMovementSide()
    {
        // Keys are checked in a fixed order, so up beats down, down beats left and left beats
        // right when several are held.
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
        {
            return MovementSide.UP;
        }

        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            return MovementSide.DOWN;
        }
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
        {
            return MovementSide.LEFT;
        }
        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
        {
            return MovementSide.RIGTH;
        }
        return MovementSide.NONE;
    }

    public void AnimateMyPlayer()
    {
        StartCoroutine(ScalAnimation(0.5f));
    }

    public void SetupInputDelagates()
    {
        // Only the owned character listens to local input; AI and remote copies are driven
        // elsewhere. This must be called once ownership is known, because OnEnable does not call
        // it.
        if (isMine)
        {
            InputManager.onBombPlaceCommand += OnBombPlaceCommand;
            InputManager.onMovementInput += OnMovementInput;
        }
    }

    public void RemoveInputDelagates()
    {
        if(isMine)
        {
            InputManager.onBombPlaceCommand -= OnBombPlaceCommand;
            InputManager.onMovementInput -= OnMovementInput;
        }
    }

    //AI Functions

    #region "AI Control Functions"
    public void OnBomb()
    {
        // A bomb needs a free slot and an empty current cell, so none can be placed on a wall or
        // on another bomb.
        if (placedBomb < noOfBomb && GridGenerator.Instance.IsEmptyCell(myCell))
        {
            GenerateBomb();
        }
    }

    public void GenerateBomb()
    {
        // Checked again here because the AI and other callers reach GenerateBomb after OnBomb, and
        // a dead character must not place bombs.
        if (GridGenerator.Instance.IsBombCell(myCell) == false && isKilled == false)
        {
            GameObject b = Instantiate(bomb, myCell, Quaternion.identity);
            b.GetComponent<PhotonBomb>().InitializeBombData(this);
            b.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
            placedBomb++;
            if (isMine)
            {
                GameManager.RaiseOnBombPlace();
            }
            if(GameManager.Instance.gameMode == GameMode.ONLINE)
                MultiPlayerGameManager.Instance.SendBomb(myCell, playerNo, transform.position , lastSide);
            if(isBombBelt)
            {
                GenerateBombBelt();
            }
        }
    }

    public void GenerateBombBelt()
    {
        // Belt bombs go behind the character, opposite to lastSide, and stop at the first cell
        // that is not empty. They do not count against placedBomb.
        Vector3 direction = GetDirectionBasedOnMovementSide(GetReverseSide(lastSide));
        Vector3 cell = GetMyCell() + (direction * cellModular);
        for (int i = 0; i < bombBeltStrength; i++)
        {
            if (GridGenerator.Instance.IsEmptyCell(cell))
            {
                GameObject b = Instantiate(bomb, cell, Quaternion.identity);
                b.GetComponent<PhotonBomb>().InitializeBombData(this);
                // The flag lets PhotonBomb tell belt bombs apart from bombs placed by the player.
                b.GetComponent<PhotonBomb>().isPlacedFromBombBelt = true;
                b.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
                if (GameManager.Instance.gameMode == GameMode.ONLINE)
                    MultiPlayerGameManager.Instance.SendBomb(cell, playerNo, transform.position, lastSide);
                cell += (direction * cellModular);
            }
            else
            {
                break;
            }
        }
    }

    public bool HasBomb()
    {
        if (placedBomb < noOfBomb)
        {
            return true;
        }
        return false;
    }

    public void OnLeft()
    {
        lastSide = MovementSide.LEFT;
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
        // A release is ignored while two or more touches are down, so lifting one finger does not
        // stop a move held by another.
        if (Input.touchCount < 2)
        {
            lastSide = MovementSide.NONE;
        }
    }

    #endregion

    void OnSlowMotion(PlayerNo pNo , float powerTime , float powerStrength)
    {
        // Everyone except the collector is slowed. The slowed speed is this character's own
        // movementSpeed times the strength; for example, 0.5 * 0.4 gives 0.2 for powerTime
        // seconds.
        if(playerNo != pNo)
        {
            slowMotionTime = powerTime;
            slowMotionMovementSpeed = movementSpeed * powerStrength;
            StartCoroutine("StartSlowMotion");
        }
    }

    void OnNetworkShieldDeactivation(PlayerNo pNo)
    {
        if(playerNo == pNo)
        {
            StartCoroutine(DeactiveNetworkPlayerShield(0.32f));
        }
    }

    void OnNetworkShieldActive(PlayerNo pNo)
    {
        if(playerNo == pNo)
        {
            ActiveShield();
        }
    }

    void OnNetworkPowerUpdate(Power p , PlayerNo pNo)
    {
        if (playerNo == pNo)
        {
            // A remote copy mirrors the owner's shield or invisibility; the copy always uses the
            // full hide, not the blink.
            switch (p)
            {
                case Power.SHIELD:
                    isShield = true;
                    if (!isInvisible)
                    {
                        shield.SetActive(true);
                    }
                    break;
                case Power.INVISIBLE:
                    StopCoroutine("Invisible");
                    StartCoroutine("Invisible");
                    break;
            }
        }
    }

    private void OnNetworkBomberManKilled(Vector3 pos, PlayerNo pNo, PlayerNo killerNo)
    {
        // Every client credits the killer's copy, except for self-kills; the victim's copy plays
        // its death, and only the killer's owner raises the local kill event.
        if(killerNo == playerNo && killerNo != pNo)
        {
            playerKilledByMe++;
        }
        if (pNo == playerNo)
        {
            OnNetworkPlayerKilled(pos);
        }
        if (killerNo == playerNo && isMine)
            GameManager.RaiseOnManKilled();
    }

    void OnNetworkPlayerDisconnected(PlayerNo pNo)
    {
        // A disconnected player counts as dead and is removed, but only while the game is running
        // and while its name UI still exists.
        if(pNo == playerNo && MultiPlayerGameManager.Instance.isGameRunning)
        {
            if (playerInfo.playerName != null)
            {
                playerInfo.ShowPlayerName(false);
                GetComponent<Collider2D>().enabled = false;
                isKilled = true;
                GetComponent<SpriteRenderer>().enabled = false;
                GameManager.Instance.CheckForWinner();
                Destroy(gameObject);
            }
        }
    }

    void DeactiveAllNames()
    {
        foreach( Text t in  UIManager.Instance.nameLabels)
        {
            t.enabled = false;
        }
    }

    void OnNetworkPostionAndSie(Vector3 pos , MovementSide side , PlayerNo pNo)
    {
        if (pNo == playerNo)
        {
            // Network messages only correct position and direction. Between them, the copy keeps
            // moving locally along lastSide in Update.
            transform.position = pos;
            lastSide = side;
        }
    }

    void OnNetworkSideInput(MovementSide side)
    {
        if(!isMine)
        {
            lastSide = side;
        }
    }

    void OnNetworkBomb(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (playerNo == pNo)
        {
            GameObject b = Instantiate(bomb, pos, Quaternion.identity);
            b.transform.parent = GridGenerator.Instance.gamePlayObjectParent;
            b.GetComponent<PhotonBomb>().InitializeBombData(this);
            // A remote bomb is marked as not local, and it does not count against this copy's
            // placedBomb.
            b.GetComponent<PhotonBomb>().isMine = false;
            transform.localPosition = pPos;
            lastSide = side;
        }
    }

    void OnNetworkBrick(Vector3 pos, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (playerNo == pNo)
        {
            GridGenerator.Instance.SetDynamicWall(pos);
            transform.localPosition = pPos;
            lastSide = side;

        }
    }

    void OnNetworkBrickBullet(Vector3 direction, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (playerNo == pNo)
        {
            lastSide = side;
            Vector3 dir = direction;
            transform.position = pPos;
            // The shot spawns one unit ahead, matching FireBrickBullet on the sender, so both ends
            // start it at the same spot.
            GameObject b = Instantiate(brickBullet, transform.position + dir, Quaternion.identity);
            b.GetComponent<Brick_Bullet>().direction = dir;

        }
    }

    void OnNetworkBombBullet(Vector3 direction, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (playerNo == pNo)
        {
            lastSide = side;
            Vector3 dir = direction;

            transform.position = pPos;
            GameObject b = Instantiate(bombBullet, transform.position + dir, Quaternion.identity);
            b.GetComponent<Bomb_Bullet>().direction = dir;

        }
    }

    void OnNetorkPlayerBullet(Vector3 direction, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (playerNo == pNo)
        {
            lastSide = side;
            Vector3 dir = direction;
            transform.position = pPos;
            // Player bullets spawn two units ahead and carry their owner, as in FirePlayerBullet.
            GameObject b = Instantiate(playerBullet, transform.position + dir * 2, Quaternion.identity);
            b.GetComponent<Player_Bullet>().direction = dir;
            b.GetComponent<Player_Bullet>().bulletOwner = this;
        }
    }

    void OnNetworkLaserBullet(Vector3 direction, PlayerNo pNo, Vector3 pPos, MovementSide side)
    {
        if (playerNo == pNo)
        {
            // previousSide, not lastSide, is set, because the laser's direction and its
            // wall-breaking walk both read previousSide.
            previousSide = side;

            transform.position = pPos;
            Vector3 dir = direction;
            GameObject lazer = Instantiate(laserBullet, transform.position + dir * 3, Quaternion.identity);
            lazer.GetComponent<Laser_Bullet>().targetScaleFactor = brickStrength - 1;
            lazer.GetComponent<Laser_Bullet>().side = previousSide;
            BreakWallsWithLaser();
        }
    }

    void NetworkPosition(Vector3 pos)
    {
        if (!isMine)
        {
            transform.position = pos;
        }
    }

    public void OnBombPlaceCommand()
    {
        // One button does everything, in this priority: drop the crown, then laser, player bullet,
        // bomb bullet, brick bullet, brick placing, and a normal bomb last.
        if (GameManager.Instance.isGameRunning)
        {
            if (HasCrown)
            {
                OnDropCrown();
            }
            else if (isLaser)
            {
                FireLaser();
            }
            else if (isPlayerBullet)
            {
                FirePlayerBullet();
            }
            else if (isBombBullet)
            {
                FireBombBullet();
            }
            else if (isBrickBullet)
            {
                FireBrickBullet();
            }
            else if (isBrickPlacer)
            {
                PlaceBrick();
            }
            else
            {
                OnBomb();
            }
        }
    }

    private void OnDropCrown()
    {
        HasCrown = false;
        GridGenerator.Instance.gamePlayCrown.SetActive(true);
        GridGenerator.Instance.gamePlayCrown.transform.localPosition = GetMyCell();
        GridGenerator.Instance.DeactiveAllHomes();
        // The crown is dropped on the current cell and the homes turn off. canTakeCrown stays
        // false until the dropper leaves the crown's collider.
        canTakeCrown = false;

        if(GameManager.Instance.gameMode == GameMode.ONLINE)
        {
            MultiPlayerGameManager.Instance.SendDropCrown(GridGenerator.Instance.gamePlayCrown.transform.localPosition , playerNo);
        }
    }

    public void OnMovementInput(MovementSide side)
    {
        if (GameManager.Instance.isGameRunning)
        {
            if(isFreezedByIceMan)
            {
                // Freezing turns any input into a stop, and the reverse power then flips the
                // result; NONE stays NONE.
                side = MovementSide.NONE;
            }

            if(isReversePowerActive)
            {
                side = GetReverseSide(side);
            }
            // Only direction changes are sent, together with the current position, to keep network
            // traffic low.
            if (lastSide != side)
            {
                lastSide = side;
                if (GameManager.Instance.gameMode == GameMode.ONLINE)
                {
                    MultiPlayerGameManager.Instance.SendPositionAndSide(transform.position, lastSide, playerNo);
                }
            }
        }
    }

    public void OnAIMovementInput(MovementSide side)
    {
        // AI input skips the freeze and reverse handling and never sends anything.
        if (GameManager.Instance.isGameRunning && lastSide != side)
        {
            lastSide = side;
        }
    }

    public void OnAIBombPlaceCommand()
    {
        OnBomb();
    }

    void OnNetworkInvisibleActive(PlayerNo pNo)
    {
        if (playerNo == pNo)
        {
            StopCoroutine("Invisible");
            StartCoroutine("Invisible");
        }
    }

    void OnInvisibilityPower()
    {
        if(isMine)
        {
            StopCoroutine("InvisiblePlayer");
            StartCoroutine("InvisiblePlayer");
            MultiPlayerGameManager.Instance.SendInvisiblePower(playerNo);
        }
    }

    void OnActiveShield()
    {
        if(isMine || isAIMan)
        {
            ActiveShield();
            if (GameManager.Instance.gameMode == GameMode.ONLINE && isAIMan == false)
            {
                MultiPlayerGameManager.Instance.SendActiveShield(playerNo);
            }
        }
    }

    void OnGameStop(bool itsTie , int winnerViewID)
    {

    }

    public void OnBombBlast()
    {
        placedBomb--;
    }

    void OnReversePowerTimeOver()
    {
        // At the end of the reverse power the collector keeps its controls, and its own flag is
        // cleared for the next round.
        if(isMine && !isReversePowerActivatedByMe)
        {
            isReversePowerActive = false;
        }
        isReversePowerActivatedByMe = false;
    }
    void OnReverseStartCounterAnimationOver()
    {
        if(isMine && !isReversePowerActivatedByMe)
        {
            isReversePowerActive = true;
        }
    }

    public void UpdateMyProperties()
    {
        myCell = GetMyCell();
        GridGenerator.Instance.UpdateMyRowColumn(myCell , myRowColumn);
    }

    public Vector3 GetMyNextMovingCell()
    {
        // Next cell along lastSide, one step of 8 away; with NONE it is the current cell.
        return myCell + (this.GetDirectionBasedOnMovementSide(lastSide) * 8);
    }

    public Vector3 GetNextMovingCell(MovementSide side)
    {
        return myCell + (this.GetDirectionBasedOnMovementSide(side) * 8);
    }

    public Vector3 GetNextMovingCell(MovementSide side , Vector3 cell)
    {
        return cell + (this.GetDirectionBasedOnMovementSide(side) * 8);
    }

    public Vector3 GetNextMovingCell(Vector3 direction, Vector3 cell, int rank)
    {
        // Cell `rank` steps away along direction; for example, rank 3 lands 24 units off.
        return cell + direction * 8 * rank;
    }

    public MovementSide GetMovementSideBasedOnDirection(Vector3 dir)
    {
        // Uses Unity's Vector3 equality, so only the four axis unit vectors map to a side; scaled
        // or diagonal vectors give NONE.
        if(dir == Vector3.up)
        {
            return MovementSide.UP;
        }else if(dir == -Vector3.up)
        {
            return MovementSide.DOWN;
        }else if(dir == Vector3.right)
        {
            return MovementSide.RIGTH;
        }else if(dir == -Vector3.right)
        {
            return MovementSide.LEFT;
        }
        return MovementSide.NONE;
    }

    public Vector3 GetMyCell()
    {
        Vector3 p = transform.localPosition;
        // Mathf.Round rounds halves to the even integer: x = 4 gives 0.5, so 0; x = 12 gives 1.5,
        // so 2 and the cell 16. z is left unchanged.
        p.x = (Mathf.Round(p.x / cellModular) * cellModular);
        p.y = (Mathf.Round(p.y / cellModular) * cellModular);
        return p;
    }

    public bool IsImInSafeCell()
    {
        if(GridGenerator.Instance.IsSafeCell(myCell))
        {
            return true;
        }
        return false;
    }

    public bool IsImInCloseToCell()
    {
        // The closeness threshold grows with speed and with frame length. Example: speed 0.4 at 60
        // fps gives 1 * 0.0167 / 0.017, about 0.98 units, then multiplied by timeScale.
        float correction = 1f * movementSpeed / 0.4f * Time.deltaTime/fpsFactor60;
        if (Vector3.Distance(transform.localPosition, myCell) < (correction * Time.timeScale))
		{
			return true;
		}
        return false;
    }

    public bool IsImInCloseToCellForBombPlacement()
    {
        // The same threshold without frame scaling; speed 0.4 gives 1 unit.
        float correction = 1f * movementSpeed / 0.4f;
        if (Vector3.Distance(transform.localPosition, myCell) < (correction * Time.timeScale))
        {
            return true;
        }
        return false;
    }

    public bool IsImInMoreCloseToCell()
    {
        // A tighter threshold, a fifth of the one above, measured only along the movement axis.
        // The cross-axis offset is replaced by the cell's own coordinate before the distance is
        // taken.
        float correction = 0.2f * movementSpeed / 0.4f * Time.deltaTime/fpsFactor60;
        
        var dir = GetDirectionBasedOnMovementSide(lastSide);
        var newLocation = transform.localPosition;
        // With lastSide NONE the direction is zero, so the else branch runs and only the y
        // distance counts.
        if(Mathf.Abs(dir.x) == 1) //means also y == 0;
        {
            newLocation.y = myCell.y;
        } else
        {
            newLocation.x = myCell.x;
        }
        if (Vector3.Distance(newLocation, myCell) < correction)
        {
            return true;
        }
        return false;
    }

    public Vector3 GetDirectionBasedOnMovementSide(MovementSide side)
    {
        return directions[(int)side];
    }

    public Vector3 GetCell(Vector3 position)
    {
        Vector3 p = position;
        p.x = (Mathf.Round(p.x / cellModular) * cellModular);
        p.y = (Mathf.Round(p.y / cellModular) * cellModular);
        return p;
    }

    public float GetTimeOfPassingOneCell()
    {
        // Seconds to cross one cell. Example: speed 0.4 gives 8 / 4 = 2 seconds at timeScale 1,
        // and half that at timeScale 2.
        return (8f / (movementSpeed * 10f))/Time.timeScale;
    }

    public bool CanPlayerMoveOnThisSide()
    {
        return canPlayerMoveOnThisSide;
    }

    public void OnPowerStealed(Collider2D other)
    {
        // The stealer is the grandparent of the touched collider. It receives this character's
        // stats and this character is then reset to base.
        other.transform.parent.parent.GetComponent<BomberManPhoton>().SetPowerData(noOfBomb, flame_Size, movementSpeed);

        SetDefaultPowerData();

        StartCoroutine(PowerStealAnimation(transform, other.transform.parent.parent));

    }

    public void SetPowerData(int noOfBombs,int flameSize , float movementSpeed)
    {
        // Only the bonus above base is transferred. Example: a victim with 3 bombs, flame 4 and
        // speed 0.475 gives the stealer +2 bombs, +2 flame and +0.1 speed.
        noOfBomb += noOfBombs - 1;
        flame_Size += flameSize - 2;
        this.movementSpeed += movementSpeed - 0.375f;
    }

    void SetDefaultPowerData()
    {
        isShield = false;
        shield.SetActive(false);
        noOfBomb = 1;
        flame_Size = 2;
        // Base speed is written here as the literal 0.375, while SetDefaultPowerUps uses
        // minMovementSpeed; both are 0.375 with the default field values.
        movementSpeed = 0.375f;
    }

    void StoreBasicPowerData()
    {
        movementSpeed_BeforeSteal = movementSpeed;
        noOfBombs_BeforeSteal = noOfBomb;
        flameSize_BeforeSteal = flame_Size;
    }

    private IEnumerator PowerStealAnimation(Transform fromCharacter, Transform toCharacter)
    {
        // The steal effect spawns on the victim, follows it, and is destroyed after 2 seconds.
        GameObject powerFrom = Instantiate(powerStealFX[0], fromCharacter.position, Quaternion.identity);
        Debug.Log(powerFrom + " --- " + fromCharacter + " --- " + toCharacter);
        powerFrom.transform.parent = fromCharacter;
        Destroy(powerFrom, 2f);
        float time = 1f;
        float rate = 1f / time;
        float i = 0;
        Vector3 fromPosition = fromCharacter.position;
        Destroy(powerFrom, 2f);

        yield return 0;

    }

    public void PlaceBrick()
    {
        // A brick is placed only on the character's own cell, and only when that cell holds no
        // bomb or wall and the character is alive.
        if (GridGenerator.Instance.IsBombCell(myCell) == false && isKilled == false && GridGenerator.Instance.IsDynamicWallCell(myCell) == false)
        {
            GridGenerator.Instance.SetDynamicWall(GetMyCell());
            if (GameManager.Instance.gameMode == GameMode.ONLINE)
            {
                MultiPlayerGameManager.Instance.SendBrick(GetMyCell(), playerNo, transform.position, lastSide);
            }
        }
    }

    void SetPreviousMovementSide(MovementSide side)
    {
        // NONE is ignored, so the last real facing survives a stop.
        switch (side)
        {
            case MovementSide.LEFT:
                previousSide = MovementSide.LEFT;
                break;
            case MovementSide.RIGTH:
                previousSide = MovementSide.RIGTH;
                break;
            case MovementSide.UP:
                previousSide = MovementSide.UP;
                break;
            case MovementSide.DOWN:
                previousSide = MovementSide.DOWN;
                break;
        }
    }

    Vector3 GetBulletDirection()
    {
        switch (previousSide)
        {
            case MovementSide.LEFT:
                return Vector3.left;
            case MovementSide.RIGTH:
                return Vector3.right;
            case MovementSide.UP:
                return Vector3.up;
            case MovementSide.DOWN:
                return Vector3.down;
            // With previousSide starting at RIGTH, zero is returned only for values outside the
            // four directions.
            default:
                return Vector3.zero;
        }
    }

    public void FireBrickBullet()
    {
        if (canFireBullet)
        {
            var dir = GetBulletDirection();
            var b = Instantiate(brickBullet, transform.position + dir, Quaternion.identity);
            b.GetComponent<Brick_Bullet>().direction = dir;
            if (GameManager.Instance.gameMode == GameMode.ONLINE)
            {
                MultiPlayerGameManager.Instance.SendBrickBullet(dir, playerNo, transform.position, lastSide);
            }
            // The same cooldown coroutine serves all four shot types, so any shot blocks all of
            // them for reloadTime seconds.
            StartCoroutine(FireBrickBulletWaitTime(reloadTime));
        }
    }

    IEnumerator FireBrickBulletWaitTime(float waitTime)
    {
        canFireBullet = false;
        yield return new WaitForSeconds(waitTime);
        canFireBullet = true;

    }

    public void FireBombBullet()
    {
        if (canFireBullet)
        {
            var dir = GetBulletDirection();
            {
                GameObject b = Instantiate(bombBullet, transform.position + dir, Quaternion.identity);
                b.GetComponent<Bomb_Bullet>().direction = dir;
                if (GameManager.Instance.gameMode == GameMode.ONLINE)
                {
                    MultiPlayerGameManager.Instance.SendBombBullet(dir, playerNo, transform.position, lastSide);
                }
                StartCoroutine(FireBrickBulletWaitTime(reloadTime));
            }
        }
    }

    public void FirePlayerBullet()
    {
        if (canFireBullet)
        {
            var dir = GetBulletDirection();
            {
                GameObject b = Instantiate(playerBullet, transform.position + dir * 2, Quaternion.identity);
                b.GetComponent<Player_Bullet>().direction = dir;
                b.GetComponent<Player_Bullet>().bulletOwner = this;
                if (GameManager.Instance.gameMode == GameMode.ONLINE)
                {
                    MultiPlayerGameManager.Instance.SendPlayerBullet(dir, playerNo, transform.position, lastSide);
                }
                StartCoroutine(FireBrickBulletWaitTime(reloadTime));
            }
        }
    }

    public void FireLaser()
    {
        if (canFireBullet)
        {
            var dir = GetBulletDirection();
            {


                GameObject b = Instantiate(laserBullet, transform.position + dir * 3, Quaternion.identity);
                b.GetComponent<Laser_Bullet>().targetScaleFactor = brickStrength - 1;
                b.GetComponent<Laser_Bullet>().side = previousSide;
                // The laser breaks walls at once on the firing client; remote copies break them on
                // their own in OnNetworkLaserBullet.
                BreakWallsWithLaser();
                if (GameManager.Instance.gameMode == GameMode.ONLINE)
                {
                    MultiPlayerGameManager.Instance.SendLaserBullet(dir, playerNo, transform.position, previousSide);
                }
                StartCoroutine(FireBrickBulletWaitTime(reloadTime));
            }
        }
    }

    private void BreakWallsWithLaser()
    {
        int row = myRowColumn[0];
        int column = myRowColumn[1];
        // Walks brickStrength cells from the character's row and column in the facing direction,
        // and checks only interior cells, skipping the outer border rows and columns. Example:
        // brickStrength 3 facing RIGTH from row 5, column 2 checks columns 3, 4 and 5.
        for (int i = 0; i < brickStrength; i++)
        {
            row += GetRowIncrement();
            column += GetColumnIncrement();
            if (row > 0 && row < GridGenerator.Instance.cellInfos.GetLength(0) - 1 && column > 0 && column < GridGenerator.Instance.cellInfos.GetLength(1) - 1)
            {
                if (GridGenerator.Instance.cellInfos[row, column].IsDynamicWall)
                {
                    DestroyTargetWallIfPossible(GridGenerator.Instance.GetCellFromRowColumn(row, column));
                }
            } 
        }
    }

    private int GetRowIncrement()
    {
        if(previousSide == MovementSide.UP)
        {
            // Facing UP lowers the row index, so row 0 is the top row of cellInfos.
            return -1;
        }
        else if(previousSide == MovementSide.DOWN)
        {
            return 1;
        }
        return 0;
    }

    private int GetColumnIncrement()
    {
        if (previousSide == MovementSide.LEFT)
        {
            return -1;
        }
        else if (previousSide == MovementSide.RIGTH)
        {
            return 1;
        }
        return 0;
    }

    private void DestroyTargetWallIfPossible(Vector3 cell)
    {
        // Walls are matched by exact local position. DestroyBrick receives isMine, so the wall can
        // tell a locally fired laser from a mirrored one.
        for (int i = 0; i < GridGenerator.Instance.generatedDynamicWalls.Count; i++)
        {
            if (GridGenerator.Instance.generatedDynamicWalls[i].transform.localPosition == cell)
            {
                GridGenerator.Instance.generatedDynamicWalls[i].DestroyBrick(isMine);
            }
        }
    }



    public void ActivateReverseControlEffect()
    {
        // Public form of SetReverseControlEffect: it marks this character as the collector and,
        // online, broadcasts the reversal to the other clients.
        isReversePowerActivatedByMe = true;
        if (GameManager.Instance.gameMode == GameMode.ONLINE)
        {
            MultiPlayerGameManager.Instance.SendReverseControlPower(playerNo);
        }
    }
}
