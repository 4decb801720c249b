// The older menu's part of the scene (GUIManager's screens): the create-game button's image and stake, the lobby's
// power-up buttons and player rows, the profile's pack bars, one achievement row a type, the shop's upgrade tiles, the
// lifetime pack row, the number of levels shipped for level selection, the GoogleAnalyticsV4 object that AnalyticsManager
// looks for, and the spin wheel, gift boxes and higher/lower game with their prizes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The false pass adds the analytics component and three minigame roots. The true pass
    /// configures those minigames and the GUIManager screens.
    /// </summary>
    static partial void Online(bool filled)
    {
        if (!filled)
        {
            Get<AnalyticsManager>().gameObject.AddComponent<GoogleAnalyticsV4>();
            roots.AddRange(new[] { Inactive("SpinWheel", typeof(SpinWheel)), Inactive("SelectGift", typeof(SelectGift)), Inactive("UpSideDown", typeof(UpSideDown)) });
            return;
        }
        var wheel = Get<SpinWheel>();
        // Each description joins count and type, for example "100 Coins" or "2 CoinMultiplier".
        wheel.prize = new[] { (RewardType.Coins, RarityLevel.Easy, 100), (RewardType.Gems, RarityLevel.Easy, 5), (RewardType.FreeSpin, RarityLevel.Medium, 1), (RewardType.CoinMultiplier, RarityLevel.Hard, 2) }
            .Select(r => new Reward { rewardType = r.Item1, rarityLevel = r.Item2, numberOfRewards = r.Item3, description = r.Item3 + " " + r.Item1 }).ToList();
        // Four prizes give 90 degrees per item.
        wheel.anglePerItem = 360f / wheel.prize.Count;
        wheel.animationCurves.Add(AnimationCurve.Linear(0, 0, 1, 1));
        var gifts = Get<SelectGift>();
        // The gifts offer the first three wheel prizes: coins, gems and free spin.
        gifts.prize = wheel.prize.Take(3).ToList();
        Parts<Gift>(gifts.transform, "Gift", 3).ToList().ForEach(g => Engine.FillUnsetReferences(g.gameObject, runtime));
        Get<UpSideDown>().maxNumber = 10;
        // Counts consecutive Levels/LevelN resources from 1 and stops at the first missing one.
        // With Level1–Level12 present and Level13 absent, the result is 12 even if Level14 exists.
        // The cap is 99.
        Get<LevelManager>().totalLevels = Enumerable.Range(1, 99).TakeWhile(i => Resources.Load<Level>("Levels/Level" + i) != null).Count();
        var gui = Get<GUIManager>();
        gui.mainView.createGame_Button.gameObject.AddComponent<Image>();
        gui.createGameView.batAmount_Text.text = "100";
        gui.gameJoiningView.powerUpButtons = Parts<Button>(gui.gameJoiningView.powerDeactiveObject.transform, "PowerUp", 3);
        gui.playerProfileView.powerUps_Images = Parts<Image>(gui.playerProfileView.transform, "Power", 3).ToList();
        // One row per achievement type, skipping NONE, each named after its type.
        gui.achievementsView.items = Enum.GetValues(typeof(AchievementsType)).Cast<AchievementsType>().Where(t => t != AchievementsType.NONE)
            .Select(t => Filled<AchievementItem>(gui.achievementsView.transform, t.ToString(), i => i.type = t)).ToList();
        // Three ProfileChanger tiles (values 0–2) come first, then seven GameChanger tiles (values
        // 0–6) marked isGameChanger.
        gui.shopView.shopItems = Enumerable.Range(0, 3).Select(i => Filled<ShopItemView>(gui.shopView.transform, ((ProfileChanger)i).ToString(), s => s.profileChangerPowerType = (ProfileChanger)i))
            .Concat(Enumerable.Range(0, 7).Select(i => Filled<ShopItemView>(gui.shopView.transform, ((GameChanger)i).ToString(), s => (s.isGameChanger, s.gameChangerPowerType) = (true, (GameChanger)i)))).ToList();

        var row = Prefab("PlayerItem", typeof(RectTransform), typeof(PlayerItem));
        // Each player row shows three power images.
        row.GetComponent<PlayerItem>().powerUps = Parts<Image>(row.transform, "Power", 3);
        gui.gameJoiningView.scrollableList.itemPrefab = Engine.Prefab(row);
        var pack = Prefab("LifeTimePackItem", typeof(LifeTimePackItem));
        var item = pack.GetComponent<LifeTimePackItem>();
        item.buyButton.AddComponent<Button>();
        item.powerUps_Images = Parts<Image>(pack.transform, "Power", 3).ToList();
        gui.lifeTimePackShopView.packItem = Engine.Prefab(pack);
    }

    /// <summary>
    /// Creates children name0 through name(count−1), each with a new T, returned in index order.
    /// </summary>
    static T[] Parts<T>(Transform parent, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Child(parent, name + i).AddComponent<T>()).ToArray();
    }

    /// <summary>
    /// The set callback runs before FillUnsetReferences, so the fields it assigns are already in
    /// place when the filling happens.
    /// </summary>
    static T Filled<T>(Transform parent, string name, Action<T> set) where T : Component
    {
        var part = Child(parent, name).AddComponent<T>();
        set(part);
        Engine.FillUnsetReferences(part.gameObject, runtime);
        return part;
    }
}
