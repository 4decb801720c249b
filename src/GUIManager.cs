/*
 * Holds scene references to the game's views under a static Instance, so other scripts reach them
 * through GUIManager.Instance. It hides the level selection view whenever LevelManager raises
 * onLevelStart. Its universal bomb action sends the blast over the network and also raises the
 * local blast event.
 */
using Bomberman.UI;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; code that reads it before any Awake
    /// gets null.
    /// </summary>
    public static GUIManager Instance;
    public InitialView initialView;
    public LoaderView loaderView;
    public MessageView messageView;
    public MainView mainView;
    public CreateGameView createGameView;
    public GameJoiningView gameJoiningView;
    public GameListView gameListView;
    public GamePlayView gamePlayView;
    public ShopView shopView;
    public AchievementView achievementsView;
    public GameStateView gameStateView;
    public TopBarView topBarView;
    public BottomBarView bottomBarView;
    public BetSelectionView betSelectionView;
    public SinglePackShopView singlePackShopView;
    public LifePackShopView lifeTimePackShopView;
    public PlayerProfileView playerProfileView;
    public ConfirmationView confirmationView;
    public InputSettingView inputSettingView;
    public LevelStatusView levelStatusView;
    public LevelSelectionView levelSelectionView;
    public OfflineGameOptionsView offlineGameOptionsView;
    public OfflineGamePlayState offlineGameStateView;
    public PlayerSelectionView selectionView;

    public GameObject panelBlackOut;
    public BlinkingView blinkingView;
    public GameObject universalBomb;

    private void Awake()
    {
        GUIManager.Instance = this; ;
    }

    /// <summary>
    /// Subscribed only while enabled, so a level that starts while this object is disabled leaves
    /// the level selection view showing.
    /// </summary>
    private void OnEnable()
    {
        LevelManager.onLevelStart += LevelManager_onLevelStart;
    }

    private void LevelManager_onLevelStart(LevelConfig level)
    {
        levelSelectionView.HideView();
    }

    private void OnDisable()
    {
        LevelManager.onLevelStart -= LevelManager_onLevelStart;
    }

    public void OnUniversalBomb()
    {
        Debug.Log("Universal Bomb");
        // The network send and the local event are separate calls, so this game's own listeners
        // are reached through the raised event.
        MultiPlayerGameManager.Instance.SendUniversalBombBlast();
        MultiPlayerGameManager.RaiseOnNetworkUniversalBombBlast();
    }
}
