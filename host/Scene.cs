// The scene that Unity would load, built in code (no engine scenes here): the managers, the views that UIManager
// and GUIManager hold (inactive until shown, LoadingView shown), the prefabs the code instantiates and the
// inspector data it indexes. References that nothing here names get a blank object (Engine.FillUnsetReferences).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// Root objects of the scene, one per managers entry in that order and then GamePlay; Get
    /// searches only these, not their children.
    /// </summary>
    static List<GameObject> roots;

    // Each manager of the scene, with the components that share its object.
    static readonly Type[][] managers =
    {
        new[] { typeof(FirebaseManager) }, new[] { typeof(GameManager) }, new[] { typeof(MultiPlayerGameManager), typeof(PhotonView), typeof(NetworkView) },
        new[] { typeof(LevelManager) }, new[] { typeof(DataManager) }, new[] { typeof(FacebookManager) }, new[] { typeof(GPGManager) },
        new[] { typeof(SoundManager) }, new[] { typeof(AnimationManager) }, new[] { typeof(Bomberman.UI.UIManager) }, new[] { typeof(UIManager) },
        new[] { typeof(GUIManager) }, new[] { typeof(Bomberman.UI.AdManager) }, new[] { typeof(IAPManager) }, new[] { typeof(CapsuleManager) },
        new[] { typeof(InputManager) }, new[] { typeof(ThemeManager) }, new[] { typeof(MainCamera), typeof(Camera) }, new[] { typeof(AnalyticsManager), typeof(GoogleAnalyticsV4) },
        new[] { typeof(PhotonNetworkManager) }, new[] { typeof(TAG.LocalNetwork.Peer2Peer.NetworkManager), typeof(NetworkView) },
        new[] { typeof(SpecialPower) }, new[] { typeof(TrainingManager) }, new[] { typeof(AchivementManager) }, new[] { typeof(ChatManager) },
        new[] { typeof(AdPower) }, new[] { typeof(WifiController) }, new[] { typeof(PermissionCallbacks) }, new[] { typeof(WifiCallbacks) },
        new[] { typeof(EventDelegates) }, new[] { typeof(Bomberman.VFX.VFXManager) }, new[] { typeof(Bomberman.UI.WifiManager) },
        new[] { typeof(Bomberman.UI.OfflineGameStarter) },
    };

    // Set at run time by the code (a spawned bomber, say): no blank object for them.
    static readonly Type[] runtime = { typeof(BomberManPhoton) };

    // The prefabs that views instantiate for their lists: (view, field, components the clones are looked up for).
    static readonly (Type owner, string field, Type[] parts)[] listPrefabs =
    {
        (typeof(Bomberman.UI.ShopView), "shopItemPrefab", new[] { typeof(Bomberman.UI.ShopItemView) }),
        (typeof(Bomberman.UI.HerosView), "heroPrefab", new[] { typeof(Bomberman.UI.HeroItemView) }),
        (typeof(Bomberman.UI.WifiListView), "itemPrefab", new[] { typeof(Bomberman.UI.WifiListItem) }),
        (typeof(CapsuleSlotsView), "capsuleTemplte", new[] { typeof(RectTransform), typeof(CapsuleView) }),
        (typeof(PlayerSelectionView), "characterItem", new[] { typeof(PlayerSelectionItem) }),
        (typeof(OfflineGameTeamJoiningView), "teamPlayerItem", new[] { typeof(TeamPlayerItem) }),
        (typeof(OfflineGameJoiningView), "playerItem", new[] { typeof(PlayerItem) }),
        (typeof(LevelSelectionView), "levelItem_GameObject", new[] { typeof(LevelItemView) }),
        (typeof(GameListView), "gameItem", new[] { typeof(GameItem) }),
        (typeof(LifePackShopView), "packItem", new[] { typeof(LifeTimePackItem) }),
        (typeof(ScrollableList), "itemPrefab", new[] { typeof(RectTransform) }),
    };

    // Views that hide themselves on Start: the scene holds them shown, in a canvas of their own.
    static readonly string[] shownAtLoad =
    {
        "noConnectionView", "forceUpdateView", "randomHeroView", "randomHeroSelectedView", "gameLoadingView", "gameWinView", "gameLostView",
        "reviveView", "timeOverView", "zoneSelectionView", "chestRewardView", "chestPreviewView", "missionChestDescriptionView", "herosUpgradeView",
    };

    /// <summary>
    /// The hero types that get a HeroInfo in herosView, in this order, each named after its enum
    /// value.
    /// </summary>
    static readonly PlayerType[] heroes =
    {
        PlayerType.NORMAL, PlayerType.SUPER_FLAME, PlayerType.UNLIMITED_BOMB, PlayerType.SUPER_SPEED, PlayerType.SHIELD, PlayerType.FIRE_MEN,
        PlayerType.ICE_MEN, PlayerType.BIG_BOMB, PlayerType.WALL_PASS, PlayerType.SLOW_MOTION, PlayerType.STAR, PlayerType.BOMB_BELT,
        PlayerType.HAMMER_HEAD, PlayerType.SCREEN_BLINK, PlayerType.MAGNET,
    };

    public static void Start()
    {
        // Build is handed to Engine.SceneBuilder before the first build runs.
        Engine.SceneBuilder = Build;
        Build();
    }

    /// <summary>
    /// The order matters. Roots are built inactive, references are filled, the parts add their data
    /// and views are hidden. Only then are the roots activated, so each manager wakes with its
    /// references already set.
    /// </summary>
    public static void Build()
    {
        // Each root is named after its first type and holds every type of its entry.
        roots = managers.Select(t => Inactive(t[0].Name, t)).ToList();
        var game = Get<GameManager>();
        // GamePlay joins roots so that Get and the fill reach its GridGenerator, but the final
        // activation loop leaves it inactive.
        game.gamePlay = Inactive("GamePlay", typeof(GridGenerator));
        roots.Add(game.gamePlay);
        // The MainCamera tag is what Camera.main looks for.
        Get<MainCamera>().tag = "MainCamera";

        var multi = Get<MultiPlayerGameManager>();
        multi.gridGenerator = game.gamePlay.GetComponent<GridGenerator>();
        // Fourteen entries, one for each spawn index from 0 to 13 that GridGenerator.GenerateLevel
        // can ask for.
        multi.photonPositions = Enumerable.Repeat(Vector3.zero, 14).ToList();
        // Color i has channels (i mod 3)/2, (i mod 5)/4 and (i mod 7)/6; for i = 4 that is (0.5,
        // 1, 0.67).
        multi.colors = Enumerable.Range(0, 14).Select(i => new Color((i % 3) / 2f, (i % 5) / 4f, (i % 7) / 6f)).ToArray();
        // Paired by index with defaultColumns: entry 0 is 11 by 13 and entry 6 is 13 by 17.
        multi.defaultRows = new List<int> { 11, 11, 11, 13, 13, 13, 13 };
        multi.defaultColumns = new List<int> { 13, 15, 15, 15, 17, 17, 17 };
        // Name labels under the GameManager object are not views, so the hiding loop below leaves
        // them active.
        Get<UIManager>().nameLabels = Enumerable.Range(0, 14).Select(i => Child(game.transform, "NameLabel" + i).AddComponent<UnityEngine.UI.Text>()).ToArray();
        Get<ThemeManager>().themes = Enum.GetValues(typeof(ThemeType)).Cast<ThemeType>()
            .Select(t => new ThemeConfig { themeType = t, resourceName = t.ToString() }).ToList();

        // The first pass runs before the fill, so what the parts set here is not replaced by blank
        // objects.
        Areas(false);

        // Home, and the views it holds, is under the loading view from the start.
        var ui = Get<Bomberman.UI.UIManager>();
        ui.mainView = Child(ui.transform, "MainView").AddComponent<Bomberman.UI.MainView>();
        Engine.FillUnsetReferences(ui.mainView.gameObject, runtime);
        foreach (var root in roots)
            Engine.FillUnsetReferences(root, runtime);
        // Cleared after the fill, so the camera starts with no target instead of a blank object.
        Get<MainCamera>().targetPlayer = null;
        // Set after the fill, so nView is the NetworkView on the manager's own object.
        multi.nView = multi.GetComponent<NetworkView>();
        // Every instance of each owner, inactive ones included, gets its own fresh prefab named
        // after the field.
        foreach (var (owner, field, parts) in listPrefabs)
            foreach (var o in UnityEngine.Object.FindObjectsOfType(owner, true))
                owner.GetField(field).SetValue(o, Prefab(field, parts));
        // The hero list and one detail per CardType are assigned after the fill, so they replace
        // whatever the fill gave herosView.
        var heros = Get<Bomberman.UI.UIManager>().herosView;
        heros.heroInfos = heroes.Select(h => new Bomberman.UI.HeroInfo { heroType = h, heroName = h.ToString() }).ToList();
        heros.cardTypeDetails = Enum.GetValues(typeof(CardType)).Cast<CardType>().Select(c => new Bomberman.UI.CardTypeDetail { cardType = c, name = c.ToString() }).ToList();
        // The second pass runs after the fill and overwrites blank references with working data,
        // such as the power configs and the VFX assets.
        Areas(true);
        var canvas = Child(ui.transform, "Canvas").transform;
        // These views move under one Canvas child of UIManager. As grandchildren of a root they
        // are missed by the hiding loop below, and passing false to SetParent keeps their local
        // transform.
        foreach (var name in shownAtLoad)
            ((Component)ui.GetType().GetField(name).GetValue(ui)).transform.SetParent(canvas, false);
        // Hides every direct child of a root that is a view, and every child of the GUIManager
        // object, except MainView and LoadingView.
        foreach (var view in roots.SelectMany(r => r.transform.Cast<Transform>()).Where(t => (IsView(t) || t.parent == Get<GUIManager>().transform) && t != ui.mainView.transform && t != ui.loadingView.transform))
            view.gameObject.SetActive(false);
        // Activating a root runs Awake on its components now, with their references in place;
        // GamePlay stays inactive.
        foreach (var root in roots)
            if (root != game.gamePlay)
                root.SetActive(true);
    }

    // What each part of the game adds to the scene, before the fill of unset references and after it.
    static void Areas(bool filled)
    {
        // The parts run in this fixed order in both passes, so a later part sees what an earlier
        // one set.
        Gameplay(filled);
        Powers(filled);
        Account(filled);
        Economy(filled);
        Lan(filled);
        Online(filled);
    }
    /// <summary>
    /// Because these are partial methods, C# drops each one, together with its calls, wherever no
    /// part implements it.
    /// </summary>
    static partial void Gameplay(bool filled);
    static partial void Powers(bool filled);
    static partial void Account(bool filled);
    static partial void Economy(bool filled);
    static partial void Lan(bool filled);
    static partial void Online(bool filled);

    /// <summary>
    /// Returns the component from the first root that has one; First throws
    /// InvalidOperationException when no root has it.
    /// </summary>
    static T Get<T>() where T : Component => roots.Select(r => r.GetComponent<T>()).First(c => c != null);

    // An asset: out of the scene until instantiated, its references filled like the scene's.
    static GameObject Prefab(string name, params Type[] parts)
    {
        var go = Engine.Prefab(new GameObject(name));
        foreach (var t in parts)
            go.AddComponent(t);
        // The parts are added first, so the fill sees their fields before the object is returned.
        Engine.FillUnsetReferences(go, runtime);
        return Engine.Prefab(go);
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        // With worldPositionStays set to false, the child keeps a zero local position under its
        // parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Inactive(string name, params Type[] types)
    {
        var go = new GameObject(name);
        // Deactivating the object before AddComponent holds back Awake and OnEnable of the added
        // components until it is activated.
        go.SetActive(false);
        foreach (var t in types)
            go.AddComponent(t);
        return go;
    }

    static bool IsView(Transform t)
    {
        // A component of either BaseView type marks a view.
        return t.GetComponent<Bomberman.UI.BaseView>() != null || t.GetComponent<BaseView>() != null;
    }
}
