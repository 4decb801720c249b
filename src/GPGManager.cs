/*
 * Wraps Google Play Games sign-in for Unity's Social API. Awake stores the singleton and activates
 * the Play Games platform, after which Social.localUser calls go through it.
 */
using UnityEngine;
using GooglePlayGames;
using System;
using UnityEngine.SocialPlatforms;

public class GPGManager : MonoBehaviour {


    public static GPGManager Instance;

    
	// Use this for initialization
    void Awake()
    {
        Instance = this;
        Init();
    }

    public void Login(Action<bool> onLogin)
    {
        Social.localUser.Authenticate(onLogin);
    }

    public string GetID()
    {
        return Social.localUser.id;
    }

    public string GetName()
    {
        return Social.localUser.userName;
    }

    public string GetEmail()
    {
        // The cast relies on Play Games being the active Social platform, as Init sets up in
        // Awake.
        return ((PlayGamesLocalUser)Social.localUser).Email;
    }

    public string GetProfilePictureUrl()
    {
        return ((PlayGamesLocalUser)Social.localUser).AvatarURL;
    }

    void Init()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    //Invoked By UI Button
    public void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
}
