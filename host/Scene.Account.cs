// The start and account part of the scene: the no-connection and force-update pop-ups (on at load, they hide
// themselves on Start), the update label on Home, and Home's Facebook and Google Play buttons.
using Bomberman.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void Account(bool filled)
    {
        if (!filled)
            return;
        var ui = Get<Bomberman.UI.UIManager>();
        var dialogs = Child(ui.transform, "Dialogs").transform;
        ui.noConnectionView.transform.SetParent(dialogs, false);
        ui.forceUpdateView.transform.SetParent(dialogs, false);

        var home = ui.mainView.homeView.transform;
        ui.loadingView.textUpdateAvailable = Child(home, "UpdateAvailable").AddComponent<Text>();
        ui.loadingView.textUpdateAvailable.text = "Update available";
        ui.loadingView.textUpdateAvailable.gameObject.SetActive(false);
        Engine.FillUnsetReferences(Child(home, "LoginFbButton").AddComponent<LoginFbButton>().gameObject, runtime);
        Engine.FillUnsetReferences(Child(home, "LoginGpgButton").AddComponent<LoginGpgButton>().gameObject, runtime);
    }
}
