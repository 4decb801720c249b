// The start and account part of the scene: the update label on Home, and Home's Facebook and Google Play buttons.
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
        var home = ui.mainView.homeView.transform;
        ui.loadingView.textUpdateAvailable = Child(home, "UpdateAvailable").AddComponent<Text>();
        ui.loadingView.textUpdateAvailable.text = "Update available";
        ui.loadingView.textUpdateAvailable.gameObject.SetActive(false);
        Engine.FillUnsetReferences(Child(home, "LoginFbButton").AddComponent<LoginFbButton>().gameObject, runtime);
        Engine.FillUnsetReferences(Child(home, "LoginGpgButton").AddComponent<LoginGpgButton>().gameObject, runtime);
    }
}
