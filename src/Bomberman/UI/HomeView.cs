/*
 * Drives the home screen: it shows the coin count and the current zone's number and tile art,
 * starts a game, and plays a zone-up sequence. Coin and skull updates arrive through
 * PlayerProgressObservers callbacks, and the first zone display comes from LoadingView's
 * onPlayerDataInit event. When a skull update moves the trophy zone above GameManager.currentZone,
 * SetZone applies the new zone at once and sets isZoneChanged. The next OnEnable then calls
 * UpdateZone, which rolls the display back one zone and runs a chain of coroutines that animate
 * the tiles, number and text into the new zone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace Bomberman.UI
{
    public class HomeView : BaseView
    {
        #region Public Variables
        public Text soulsText, coinsText, skulsText, zoneText, zoneNumberText;
        /// <summary>
        /// zoneRectTransform is the panel the zoom coroutines move and scale, so it must carry a
        /// ScaleAnimation1 component; zoneTextParent grows and drops at the end of the sequence.
        /// </summary>
        public Transform zoneTextParent, zoneRectTransform;
        public Transform chestArea;
        /// <summary>
        /// Every image here is given a new sprite from the zone config on each zone change, and
        /// their total count sets the pacing of the tile swap.
        /// </summary>
        public Image[] zoneBGTileImages, zoneBreakableTileImages, zoneUnbreakableTileImages;
        public MissionBoxView missionBoxView;
        public ParticleSystem boomParticle;
        /// <summary>
        /// Each curve turns a coroutine's 0 to 1 progress into the factor for Vector3.Lerp, which
        /// clamps that factor to 0..1.
        /// </summary>
        public AnimationCurve scaleAnimationCurve;
        public AnimationCurve rotationAnimationCurve;
        public AnimationCurve flowAnimationCurve;
        public AnimationCurve textAnimationCurve;
        public AnimationCurve fullTextAnimationCurve;
        #endregion

        [Header("Testing")]
        public bool isZoneTest;
        public ZoneType testZone;
        /// <summary>
        /// Set when skulls move the player up a zone, and used up by the next OnEnable.
        /// </summary>
        private bool isZoneChanged;

        #region Unity CallBacks
        /// <summary>
        /// The handler is attached to a static event, so it stays registered until
        /// LoadingView.ClearDelegates sets that event to null; nothing here removes it.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
            Init();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void OnEnable()
        {
            base.OnEnable();

            Debug.Log("NEBALED");

            // The null check lets this run when no InputManager instance exists.
            if (InputManager.Instance) InputManager.Instance.DeactiveAllMobile();

            // The zone-up animation waits until the home screen is enabled, rather than playing
            // when the skull update arrives.
            if (isZoneChanged)
                UpdateZone();
        }
        #endregion

        #region Init
        void Init()
        {
            AddObservers();
        }
        #endregion

        #region Observers
        void AddObservers()
        {
            PlayerProgressObservers.AddCoinsObserver(OnCoinsUpdated);
            PlayerProgressObservers.AddSkulsObservers(OnSkullsUpdated);
        }
        #endregion

        #region Set Zone
        /// <summary>
        /// Expects currentZone to already hold the new zone, because OnSkullsUpdated has run
        /// SetZone, and rolls the display back one zone before animating forward. Example:
        /// currentZone 3 shows "3" and config index 2, then HandleZoneUpAnimation swaps in index 3
        /// and "4". currentZone below 1 would give index -1.
        /// </summary>
        void UpdateZone()
        {
            zoneNumberText.text = GameManager.Instance.currentZone.ToString();

            //Tiles
            for (int i = 0; i < zoneBGTileImages.Length; i++)
            {
                zoneBGTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[GameManager.Instance.currentZone - 1].background;
            }

            for (int i = 0; i < zoneBreakableTileImages.Length; i++)
            {
                zoneBreakableTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[GameManager.Instance.currentZone - 1].breakableWall;
            }

            for (int i = 0; i < zoneUnbreakableTileImages.Length; i++)
            {
                zoneUnbreakableTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[GameManager.Instance.currentZone - 1].unBreakableWall;
            }

            StartCoroutine(HandleZoneUpAnimation(GameManager.Instance.currentZone));

            // Cleared once the animation starts, so later enables skip UpdateZone until another
            // zone increase.
            isZoneChanged = false;
        }

        /// <summary>
        /// Stores the trophy zone as the 0-based currentZone and shows it 1-based, so index 0
        /// displays "Zone 1". The tiles use the config at that same index, so zoneItemViewConfigs
        /// needs an entry for every zone GetZoneByTrophies can return.
        /// </summary>
        void SetZone()
        {
            GameManager.Instance.currentZone = LevelManager.Instance.GetZoneByTrophies();

            zoneText.text = "Zone ";
            zoneNumberText.text = (GameManager.Instance.currentZone + 1).ToString();

            //Tiles
            for (int i = 0; i < zoneBGTileImages.Length; i++)
            {
                zoneBGTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[GameManager.Instance.currentZone].background;
            }

            for (int i = 0; i < zoneBreakableTileImages.Length; i++)
            {
                zoneBreakableTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[GameManager.Instance.currentZone].breakableWall;
            }

            for (int i = 0; i < zoneUnbreakableTileImages.Length; i++)
            {
                zoneUnbreakableTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[GameManager.Instance.currentZone].unBreakableWall;
            }
        }

        /// <summary>
        /// Replaces the XMans list with eighteen entries, one per listed PlayerType, each unlocked
        /// with 99 instances and all levels at 1, then pushes player data through FirebaseManager.
        /// </summary>
        void TempInstancesUpdate()
        {
            PlayerData.Instance.PlayerProgress.XMans = new List<XManData>()
        {
            new XManData(){ PlayerType=PlayerType.NORMAL,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){PlayerType=PlayerType.SUPER_FLAME,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.UNLIMITED_BOMB,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.SUPER_SPEED,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.FIRE_MEN,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.ICE_MEN,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.WALL_PASS,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.STAR,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.SLOW_MOTION,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.BLACK_OUT,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.SCREEN_BLINK,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.BIG_BOMB,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.HAMMER_HEAD,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.UNIVERSAL_BOMB,Instances=99,IsUnlocked=true, FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.SHIELD,Instances=99,IsUnlocked=true ,FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.BOMB_BELT,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.EARTHQUAKE,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1},
               new XManData(){ PlayerType=PlayerType.MAGNET,Instances=99,IsUnlocked=true , FlameSizeLevel=1,SpeedLevel=1,NoOfBombLevel=1}
        };

            FirebaseManager.Instance.UpdatePlayerData();
        }

        void TempZeroInstances()
        {
            // Starts at index 1, so the first entry keeps its count; nothing is saved or sent.
            for (int i = 1; i < PlayerData.Instance.PlayerProgress.XMans.Count; i++)
            {
                PlayerData.Instance.PlayerProgress.XMans[i].Instances = 0;
            }
        }
        #endregion

        #region Observer CallBack
        void OnCoinsUpdated(int value)
        {
            coinsText.text = value.ToString();
        }

        void OnSkullsUpdated(int value)
        {
            // The skull value is ignored: the zone is worked out again from trophies and acted on
            // only when it differs. A rise or a drop both call SetZone, but only a rise sets
            // isZoneChanged, so a drop changes the display with no animation.
            if (PlayerData.Instance != null && PlayerData.Instance.PlayerProgress != null && LevelManager.Instance.GetZoneByTrophies() != GameManager.Instance.currentZone)
            {
                if (LevelManager.Instance.GetZoneByTrophies() > GameManager.Instance.currentZone)
                    isZoneChanged = true;

                SetZone();
            }
        }
        #endregion

        #region Loading View CallBacks
        private void LoadingView_onPlayerDataInit()
        {
            SetZone();
        }

        #endregion

        #region OnClick
        public void OnPlay()
        {
            // The game starts only from the OnHeroSelect callback.
            UIManager.Instance.randomHeroView.ShowView(RandomHeroViewType.ZONE, OnHeroSelect);
        }

        void OnHeroSelect()
        {
            // Logs the zone as a 1-based number together with the hero type.
            AnalyticsManager.Instance.LogEvent("Game Played", "Zone" + (LevelManager.Instance.GetZoneByTrophies() + 1),
                string.Empty + GameManager.Instance.pType);
            UIManager.Instance.gameLoadingView.ShowView();
            // Started by method name, which makes it stoppable by that name as well.
            StartCoroutine("PlayByDelayForZone");
        }

        IEnumerator PlayByDelayForZone()
        {
            // Waits a random 1 to 1.5 s behind the loading view before hiding the main view and
            // starting the zone.
            yield return new WaitForSeconds(Random.Range(1f, 1.5f));

            UIManager.Instance.mainView.HideView();

            if (isZoneTest)
            {
                LevelManager.Instance.PlayFromZone((int)testZone);
            }
            else
            {
                LevelManager.Instance.PlayFromZone(LevelManager.Instance.GetZoneByTrophies());
            }

            UIManager.Instance.gameLoadingView.HideView();
        }

        public void OnZone()
        {
            UIManager.Instance.zoneSelectionView.ShowView();
        }

        public void OnRateUs()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.arcadegame");
        }
        #endregion

        #region Animations
        IEnumerator TestThread(float time)
        {
            // Counts progress from 0 to 1 over time seconds and changes nothing else, so waiting
            // on it is only a timed delay.
            float i = 0.0f;
            float rate = 1.0f / time;

            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                yield return 0;
            }
        }

        //handle zone up animation
        IEnumerator HandleZoneUpAnimation(int nextZoneNumber)
        {
            // Timeline: a 0.5 s pause, then a 0.5 s zoom in. After that the tile swap (1.2 s) and
            // a 1.5 to 1.65 panel scale start together, and the number spin begins 0.75 s into
            // them. Steps that are not waited on overlap the steps that follow them.
            yield return new WaitForSeconds(0.5f);

            //first animate zone
            yield return StartCoroutine(ZoomIntoZone(chestArea, zoneRectTransform, 0.5f));

            StartCoroutine(OnZoneChangedAnimation(nextZoneNumber, nextZoneNumber, 1.2f));
            StartCoroutine(ScaleAnimation(zoneRectTransform, Vector3.one * 1.5f, Vector3.one * 1.65f, 1.22f));

            //increment zone number animation
            yield return new WaitForSeconds(0.75f);

            // Passes the 1-based number, so index 3 ends up showing "4".
            yield return StartCoroutine(ZoneNumberAnimation(zoneNumberText.transform, (nextZoneNumber + 1).ToString(), 0.5f));

            //play boom particle
            boomParticle.Play();

            //show zone text animation
            yield return StartCoroutine(ZoneTextFullAnimation(0.75f));

            // The zoom out is not waited on; the login prompt comes 0.3 s into it.
            StartCoroutine(ZoomOutFromZone(chestArea, zoneRectTransform, 0.5f));

            yield return new WaitForSeconds(0.3f);

            // Shown only when there is no FBID, and only while the LoginPopup preference is still
            // 0; it is set to 1 before the prompt appears.
            if (string.IsNullOrEmpty(PlayerData.Instance.FBID) && PlayerPrefs.GetInt("LoginPopup", 0) == 0)
            {
                PlayerPrefs.SetInt("LoginPopup", 1);
                UIManager.Instance.confirmationView.ShowView("Please connect your FB account to sync data.", LoginFbButton.Instance.OnLogin);
            }
        }

        /// <summary>
        /// Moves the chest area down 20 units and the panel down 7 while scaling the panel from 1
        /// to 1.5. The panel's ScaleAnimation1 stays disabled until ZoomOutFromZone turns it back
        /// on at its end.
        /// </summary>
        IEnumerator ZoomIntoZone(Transform chestArea, Transform zoneImage, float time)
        {
            float i = 0.0f;
            float rate = 1.0f / time;

            Vector3 initialZonePosition = zoneImage.position;
            Vector3 toZonePosition = zoneImage.position - new Vector3(0f, 7f, 0f);
            Vector3 initialChestPosition = chestArea.position;
            Vector3 toChestPosition = chestArea.position - new Vector3(0f, 20f, 0f);
            Vector3 fromScale = Vector3.one;
            Vector3 toScale = Vector3.one * 1.5f;

            zoneImage.GetComponent<ScaleAnimation1>().enabled = false;

            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;

                chestArea.position = Vector3.Lerp(initialChestPosition, toChestPosition, flowAnimationCurve.Evaluate(i));
                zoneImage.position = Vector3.Lerp(initialZonePosition, toZonePosition, flowAnimationCurve.Evaluate(i));
                zoneImage.localScale = Vector3.Lerp(fromScale, toScale, flowAnimationCurve.Evaluate(i));
                yield return 0;
            }
        }

        /// <summary>
        /// Mirror of ZoomIntoZone measured from the current positions, so the layout returns to its
        /// start only if nothing else moved it. The scale restarts from a fixed 1.5.
        /// </summary>
        IEnumerator ZoomOutFromZone(Transform chestArea, Transform zoneImage, float time)
        {
            float i = 0.0f;
            float rate = 1.0f / time;

            Vector3 initialZonePosition = zoneImage.position;
            Vector3 toZonePosition = zoneImage.position + new Vector3(0f, 7f, 0f);
            Vector3 initialChestPosition = chestArea.position;
            Vector3 toChestPosition = chestArea.position + new Vector3(0f, 20f, 0f);
            Vector3 fromScale = Vector3.one * 1.5f;
            Vector3 toScale = Vector3.one;

            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;

                chestArea.position = Vector3.Lerp(initialChestPosition, toChestPosition, flowAnimationCurve.Evaluate(i));
                zoneImage.position = Vector3.Lerp(initialZonePosition, toZonePosition, flowAnimationCurve.Evaluate(i));
                zoneImage.localScale = Vector3.Lerp(fromScale, toScale, flowAnimationCurve.Evaluate(i));
                yield return 0;
            }

            zoneImage.GetComponent<ScaleAnimation1>().enabled = true;
        }

        IEnumerator OnZoneChangedAnimation(int currentZoneIndex, int newZoneIndex, float time)
        {
            // Tiles change one at a time: backgrounds first, then breakable walls, then
            // unbreakable walls. Example: with 10, 6 and 4 images there are 20 steps of 1.2 / 20 =
            // 0.06 s, and each 0.09 s pulse overlaps the next one.
            int totalIterations = zoneBGTileImages.Length + zoneBreakableTileImages.Length + zoneUnbreakableTileImages.Length;
            float waitTime = time / totalIterations;

            for (int i = 0; i < zoneBGTileImages.Length; i++)
            {
                zoneBGTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[newZoneIndex].background;
                StartCoroutine(ScaleAnimation(zoneBGTileImages[i].transform, Vector3.one, Vector3.one * 1.2f, waitTime + waitTime / 2));
                yield return new WaitForSeconds(waitTime);
            }

            for (int i = 0; i < zoneBreakableTileImages.Length; i++)
            {
                zoneBreakableTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[newZoneIndex].breakableWall;
                StartCoroutine(ScaleAnimation(zoneBreakableTileImages[i].transform, Vector3.one, Vector3.one * 1.2f, waitTime + waitTime / 2));
                yield return new WaitForSeconds(waitTime);
            }

            for (int i = 0; i < zoneUnbreakableTileImages.Length; i++)
            {
                zoneUnbreakableTileImages[i].sprite = UIManager.Instance.zoneSelectionView.zoneItemViewConfigs[newZoneIndex].unBreakableWall;
                StartCoroutine(ScaleAnimation(zoneUnbreakableTileImages[i].transform, Vector3.one, Vector3.one * 1.2f, waitTime + waitTime / 2));
                yield return new WaitForSeconds(waitTime);
            }
        }


        IEnumerator RandomRotateAnimation(Transform item, float animationTime)
        {
            float i = 0.0f;
            float rate = 1.0f / animationTime;

            Vector3 fromEular = Vector3.zero;
            // A random z angle between -10 and 45 degrees, set as world eulerAngles.
            Vector3 toEular = new Vector3(0f, 0f, (Random.Range(-10f, 45)));

            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;

                item.eulerAngles = Vector3.Lerp(fromEular, toEular, rotationAnimationCurve.Evaluate(i));
                yield return 0;
            }
        }

        /// <summary>
        /// Used for both the tile pulses and the panel; the scale left at the end follows the
        /// curve's last value, not toScale itself.
        /// </summary>
        IEnumerator ScaleAnimation(Transform brickImage, Vector3 fromScale, Vector3 toScale, float animationTime)
        {
            float i = 0.0f;
            float rate = 1.0f / animationTime;

            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;

                brickImage.localScale = Vector3.Lerp(fromScale, toScale, scaleAnimationCurve.Evaluate(i));
                yield return 0;
            }
        }

        IEnumerator ZoneNumberAnimation(Transform zoneText, string nextZone, float animationTime)
        {
            float i = 0.0f;
            float rate = 1.0f / animationTime;

            Vector3 fromEular = new Vector3(0f, 0f, 0f);
            Vector3 toEular = new Vector3(0f, 0f, 180f);
            Vector3 finalToEular = new Vector3(0f, 0f, 360f);
            Vector3 fromScale = Vector3.one;
            Vector3 toScale = Vector3.one * 1.5f;

            // The first loop covers progress 0 to 0.5 (0 to 180 degrees, scale up). The text is
            // swapped there, and the second loop covers 0.5 to 1 (180 to 360 degrees, scale back).
            // The transform needs a Text component.
            while (i < 0.5f)
            {
                i += Time.deltaTime * rate;

                zoneText.eulerAngles = Vector3.Lerp(fromEular, toEular, textAnimationCurve.Evaluate(i));
                zoneText.localScale = Vector3.Lerp(fromScale, toScale, textAnimationCurve.Evaluate(i));
                yield return 0;
            }
            zoneText.GetComponent<Text>().text = nextZone;
            Debug.Log(nextZone);
            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;

                zoneText.eulerAngles = Vector3.Lerp(toEular, finalToEular, textAnimationCurve.Evaluate(i));
                zoneText.localScale = Vector3.Lerp(toScale, fromScale, textAnimationCurve.Evaluate(i));
                yield return 0;
            }
        }

        IEnumerator ZoneTextFullAnimation(float animationTime)
        {
            // Grows zoneTextParent to 1.5 and lowers it 1 unit; nothing here moves it back.
            float i = 0.0f;
            float rate = 1.0f / animationTime;

            Vector3 fromScale = Vector3.one;
            Vector3 toScale = Vector3.one * 1.5f;

            Vector3 fromPosition = zoneTextParent.position;
            Vector3 toPosition = zoneTextParent.position - new Vector3(0f, 1f, 0f);

            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;

                zoneTextParent.localScale = Vector3.Lerp(fromScale, toScale, fullTextAnimationCurve.Evaluate(i));
                zoneTextParent.position = Vector3.Lerp(fromPosition, toPosition, fullTextAnimationCurve.Evaluate(i));
                yield return 0;
            }
        }
        #endregion
    }
}
