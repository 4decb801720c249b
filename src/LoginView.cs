/*
 * Signs the player in under a typed profile name: the name is kept in player prefs between
 * sessions, put into a new FacebookUser with fixed remaining fields, and announced through
 * FacebookManager.RaiseDetail(true).
 */
using UnityEngine;
using UnityEngine.UI;
public class LoginView : BaseView {

    public InputField idText;

    void OnEnable()
    {
        SetProfileName();
    }

    /// <summary>
    /// Sets the name of the profile.
    /// </summary>
    private void SetProfileName()
    {
        // Falls back to "Guest" when no name has been saved yet.
        idText.text = string.Empty + PlayerPrefs.GetString("ProfileName", "Guest");
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    public void StartGame()
    {
        PlayerPrefs.SetString("ProfileName", idText.text);

        FacebookUser user = new FacebookUser(
            idText.text,
            string.Empty,
            idText.text,
            "A",
            "B",
            "cdn.example/avatars/default.gif",
            "1",
            "1");

        FacebookManager.Instance.user = user;
        FacebookManager.RaiseDetail(true);

        HideView();
    }

    public void Close()
    {
        HideView();
    }
}
