/*
 * Holds scene references to every view, so other code reaches them through the static Instance set
 * in Awake. It also provides a timed return to the main menu. GoToMainMenu runs GoToMain as a
 * coroutine that hides the in-game bars and covers the level teardown with the loading view. It
 * then shows the main view and hides the loading view after a random extra delay.
 */
using UnityEngine;
using System.Collections;

namespace Bomberman.UI
{
    public class UIManager : MonoBehaviour
    {
        #region INSTANCE
        /// <summary>
        /// Assigned in Awake with no check, so the last UIManager to wake is the one all callers
        /// see.
        /// </summary>
        public static UIManager Instance;
        #endregion

        #region VARIABLES
        #region PUBLIC_VARIABLE

        [Header("View References")]
        public MainView mainView;
        public LoginView loginView;
        public LoadingView loadingView;
        public NoConnectionView noConnectionView;
        public ForceUpdateView forceUpdateView;

        public GameLoadingView gameLoadingView;

        public ZoneSelectionView zoneSelectionView;
        public HerosView herosView;
        public HerosUpgradeView herosUpgradeView;
        public TimeOverView timeOverView;
        public ReviveView reviveView;
        public ZoneGamePlayView zoneGamePlayView;
        public InputSettingView inputSettingView;
        public ConfirmationView confirmationView;
        public MessageDialogView messageView;
        public LoaderView loaderView;
        public GameWinView gameWinView;
        public GameLostView gameLostView;

        public ChestAreaView chestAreaView;
        public ChestRewardView chestRewardView;
        public ChestPreviewView chestPreviewView;

        public WifiStarterView offLineGameOptionsView;
        public WifiListView wifiListView;
        public MissionChestDescriptionView missionChestDescriptionView;
        public OfflineEntryFeeView offlineEntryFeeView;
        public OfflineGameJoiningView offlineGameJoiningView;

        public TeamModeEntryFeeView teamModeEntryFeeView;
        public OfflineGameTeamJoiningView offlineGameTeamJoiningView;
        public CrownTakenView crownTakenView;

        public RandomHeroView randomHeroView;
        public RandomHeroSelectedView randomHeroSelectedView;
        #endregion
        #endregion

        void Awake()
        {
            Instance = this;
            Debug.Log(Application.version);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {

            }
        }

        #region PUBLIC_METHODS
        public void GoToMainMenu()
        {
            StartCoroutine(GoToMain());
        }

        /// <summary>
        /// The 0.5-second wait lets the loading view appear before the grid is cleared. The second
        /// wait, anywhere from 0.5 to 1.25 seconds, keeps the loading view up after the main view
        /// is shown, so the whole return takes about 1 to 1.75 seconds.
        /// </summary>
        IEnumerator GoToMain()
        {
            GUIManager.Instance.topBarView.HideView();
            GUIManager.Instance.levelStatusView.HideView();
            gameLoadingView.ShowView();
            yield return new WaitForSeconds(0.5f);
            GridGenerator.Instance.ClearLevelData();
            GameManager.Instance.isGameRunning = false;
            Instance.mainView.ShowView();
            yield return new WaitForSeconds(Random.Range(0.5f, 1.25f));
            Instance.gameLoadingView.HideView();
        }
        #endregion

    }
}
