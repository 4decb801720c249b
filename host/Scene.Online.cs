// The older menu's part of the scene (GUIManager's screens): the create-game button's image, the lobby's player rows,
// and the GoogleAnalyticsV4 object that AnalyticsManager looks for.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void Online(bool filled)
    {
        if (!filled)
        {
            Get<AnalyticsManager>().gameObject.AddComponent<GoogleAnalyticsV4>();
            return;
        }
        var gui = Get<GUIManager>();
        gui.mainView.createGame_Button.gameObject.AddComponent<Image>();
        gui.createGameView.batAmount_Text.text = "100";
        var lobby = gui.gameJoiningView;
        lobby.powerUpButtons = Enumerable.Range(0, 3).Select(i => Child(lobby.powerDeactiveObject.transform, "PowerUp" + i).AddComponent<Button>()).ToArray();
        var profile = gui.playerProfileView;
        profile.powerUps_Images = Enumerable.Range(0, 3).Select(i => Child(profile.transform, "Power" + i).AddComponent<Image>()).ToList();
        var row = Prefab("PlayerItem", typeof(RectTransform), typeof(PlayerItem));
        row.GetComponent<PlayerItem>().powerUps = Enumerable.Range(0, 3).Select(i => Child(row.transform, "Power" + i).AddComponent<Image>()).ToArray();
        gui.gameJoiningView.scrollableList.itemPrefab = Engine.Prefab(row);
    }
}
