// Chests, heroes, shop, header and ads: the chest prefab and the four chest slots, the Home boxes, the capsules' view data,
// the store's products, the AD boost and the pop-ups' animations.
using System;
using System.Linq;
using Bomberman.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void Economy(bool filled)
    {
        var ui = Get<Bomberman.UI.UIManager>();
        if (!filled)
        {
            // The slots are in the scene before the fill, so the views that name a slot get the first one.
            ui.chestAreaView = Child(ui.transform, "ChestAreaView").AddComponent<ChestAreaView>();
            ui.chestAreaView.chestSlotViews = Enumerable.Range(0, 4).Select(i => Slot(ui.chestAreaView.transform, i)).ToArray();
            Get<IAPManager>().products = Enum.GetValues(typeof(IAPProduct)).Cast<IAPProduct>().Where(p => p.ToString().StartsWith("SOULS") || p == IAPProduct.SKIP_LEVEL)
                .Select(p => new ProductAndId { iapProduct = p, productId = p.ToString().ToLower() }).ToList();
            return;
        }
        var chest = ChestPrefab();
        Get<CapsuleManager>().capsuleViewData = new[] { "Free Chest", "Mission Chest", "Silver Chest", "Gold Chest", "Magic Chest", "Giant Chest", "Social Chest" }
            .Select((name, i) => new CapsuleViewData { capsuleType = (CapsuleType)(i + 1), capsuleName = name, capsulePrefab = chest }).ToArray();
        ui.mainView.shopView.soulsProduct = Enumerable.Range(1, 6).Select(i => new IAPItemProduct { itemId = i, iapProduct = IAPProduct.SOULS_1 + i - 1 }).ToList();
        var tile = ui.mainView.shopView.shopItemPrefab.GetComponent<Bomberman.UI.ShopItemView>();
        tile.button = tile.gameObject.AddComponent<Button>(); // the whole tile is the button

        // Home holds the chest area and the free, mission and zone boxes.
        var home = ui.mainView.homeView;
        ui.chestAreaView.transform.SetParent(home.chestArea, false);
        foreach (var box in new[] { typeof(FreeBoxView), typeof(ZoneBoxView) })
            Engine.FillUnsetReferences(Child(home.transform, box.Name).AddComponent(box).gameObject, runtime);

        // The pop-ups animate in and out.
        foreach (Bomberman.UI.BaseView view in new Bomberman.UI.BaseView[] { ui.chestRewardView, ui.chestPreviewView, ui.missionChestDescriptionView, ui.herosUpgradeView })
        {
            view.GetType().GetField("animationHelper").SetValue(view, view.gameObject.AddComponent<AnimationHelper>());
            view.GetType().GetFields().FirstOrDefault(f => f.Name.EndsWith("nimationHelper") && f.Name != "animationHelper")?
                .SetValue(view, Child(view.transform, "Background").AddComponent<AnimationHelper>());
        }
        var upgrade = ui.herosUpgradeView;
        foreach (var f in typeof(HerosUpgradeView).GetFields().Where(f => f.FieldType == typeof(Text[]) || f.FieldType == typeof(Image[])))
        {
            var parts = Array.CreateInstance(f.FieldType.GetElementType(), 3);
            for (int i = 0; i < 3; i++)
                parts.SetValue(Child(upgrade.transform, f.Name + i).AddComponent(f.FieldType.GetElementType()), i);
            f.SetValue(upgrade, parts);
        }
        Label(upgrade.goLocked, "Locked");
        Label(upgrade.goUpgradable, "Upgrade");
        Label(upgrade.goFullyUpgraded, "Fully upgraded");
        Label(upgrade.goNotUpgradable, "Not upgradable");

        // The match's AD button, hidden until the AD pick-up, and the boost it gives after the ad.
        var ad = Get<AdPower>();
        ad.adPowerData = new AdPowerData { bomb = 1, size = 1, speed = 1 };
        Label(ad.goButton, "AD").SetActive(false);

        // A hero row shows its lock.
        var hero = ui.herosView.heroPrefab.GetComponent<HeroItemView>();
        hero.lockObjects = new[] { Label(Child(hero.transform, "Lock"), "Locked") };
        Engine.Prefab(hero.gameObject);
    }

    // A slot as ChestSlotView looks it up: the chest's picture and zone, and its controls (the unlock and open buttons each
    // hold a second button, the timer is a button that opens the preview).
    static ChestSlotView Slot(Transform area, int i)
    {
        var slot = Child(area, "ChestSlot" + i).AddComponent<ChestSlotView>();
        slot.chestContentGO = Child(slot.transform, "Content");
        slot.zoneText = Child(slot.chestContentGO.transform, "Zone").AddComponent<Text>();
        slot.chestControlsGO = Child(slot.transform, "Controls");
        var controls = slot.chestControlsGO.transform;
        slot.lockedTextGO = Label(Child(controls, "Locked"), "Locked");
        slot.unlockChestGO = Buttons(controls, "Unlock");
        slot.openChestGO = Buttons(controls, "Open");
        slot.chestProgressGO = Child(controls, "Progress");
        slot.chestProgressGO.AddComponent<Button>();
        slot.chestProgressTimeText = Child(slot.chestProgressGO.transform, "Time").AddComponent<Text>();
        return slot;
    }

    static GameObject Buttons(Transform parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<Button>();
        Label(Child(go.transform, "Icon"), name).AddComponent<Button>();
        return go;
    }

    // The chest that ChestRewardView opens: its animator (whose Open clip calls OnInitialChestOpen) and the reward cards,
    // each hidden until its tween opens it.
    static GameObject ChestPrefab()
    {
        var chest = Engine.Prefab(new GameObject("Chest"));
        var box = chest.AddComponent<ChestBoxView>();
        box.animator = chest.AddComponent<Animator>();
        box.animator.clipEvents = new[] { ("Open", "OnInitialChestOpen") };
        box.heroReward = Card(chest, "HeroReward");
        box.heroReward.isHeroReward = true;
        box.coinsReward = Card(chest, "CoinsReward");
        box.soulsReward = Card(chest, "SoulsReward");
        box.xpReward = Card(chest, "XPReward");
        Engine.FillUnsetReferences(chest, runtime);
        return Engine.Prefab(chest);
    }

    static ChestRewardCardView Card(GameObject chest, string name)
    {
        var card = Child(chest.transform, name).AddComponent<ChestRewardCardView>();
        card.easyTween = card.gameObject.AddComponent<EasyTween>();
        card.gameObject.SetActive(false);
        return card;
    }

    // A label as the art has it.
    static GameObject Label(GameObject go, string text)
    {
        Child(go.transform, "Label").AddComponent<Text>().text = text;
        return go;
    }
}
