// The scene's part for Wi-Fi (LAN) matches: the top bar's contents in TopBarContent order (off until shown), the crown
// holder's name in its box, the older hero screen's upgrade buttons, a match's time before the walls close in, blank
// sound clips.
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    static partial void Lan(bool filled)
    {
        if (!filled)
            return;
        var bar = Get<GUIManager>().topBarView;
        if (bar.topBarContents.Count == 0)
        {
            var menu = Child(bar.transform, "MainMenuTopBar");
            menu.AddComponent<MainMenuTopBar>();
            Engine.FillUnsetReferences(menu, runtime);
            bar.topBarContents = new[] { menu, bar.bonusRoundBar.gameObject, bar.gameJoiningTopBarView.gameObject, bar.offlineGamePlayView.gameObject }.ToList();
        }
        bar.offlineGamePlayView.textCrownHolder.transform.SetParent(bar.offlineGamePlayView.goCrownHolder.transform, false);
        foreach (var content in bar.topBarContents.Concat(new[] { bar.gamePlayTopBar.gameObject, bar.offlineJoiningViewTopBar.gameObject }))
            content.SetActive(false);
        var selection = Get<GUIManager>().selectionView;
        selection.upButtons = selection.upPrices.Select((p, i) => Child(selection.powerUpgrades.transform, "Up" + i).AddComponent<UnityEngine.UI.Button>()).ToList();
        selection.textPrices = selection.upButtons.Select(b => Child(b.transform, "Price").AddComponent<UnityEngine.UI.Text>()).ToList();
        Get<GameManager>().respawnModeGameTime = 60;
        var sound = Get<SoundManager>();
        foreach (var f in typeof(SoundManager).GetFields().Where(f => f.GetValue(sound) == null || f.GetValue(sound) is AudioClip[] { Length: 0 }))
            if (f.FieldType == typeof(AudioClip) || f.FieldType == typeof(AudioClip[]))
                f.SetValue(sound, f.FieldType == typeof(AudioClip) ? new AudioClip() : new[] { new AudioClip() });
    }
}
