using UnityEngine;
using System;

public class InitialView : BaseView
{
	/// <summary>
	/// The guest name form.
	/// </summary>
	public GameObject guestNameForm;

	/// <summary>
	/// The guest name text.
	/// </summary>
	public UnityEngine.UI.InputField guestNameText;

    public LoginView l;
	// Use this for initialization
	void Start ()
	{
	}

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable ()
    {
        PhotonNetworkManager.onConnectedToPhotonNetwork += OnConnectedToPhotonNetwork;
        PhotonNetworkManager.onFailedToConnectToPhoton += OnFailedToConnectToPhoton;
        FacebookManager.onFacebookLogin += OnFacebookLogin;
        FacebookManager.onFacebookUserAllDetailsAquired += OnFacebookUserAllDetailsAquired;
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable ()
    {
        PhotonNetworkManager.onConnectedToPhotonNetwork -= OnConnectedToPhotonNetwork;
        PhotonNetworkManager.onFailedToConnectToPhoton -= OnFailedToConnectToPhoton;
       FacebookManager.onFacebookLogin -= OnFacebookLogin;
        FacebookManager.onFacebookUserAllDetailsAquired -= OnFacebookUserAllDetailsAquired;
    }

    /// <summary>
    /// Connects to photon network.
    /// </summary>
    public void ConnectToPhotonNetwork()
    {
        PhotonNetworkManager.Instance.ConnectToPhotonNetwork();
        GUIManager.Instance.loaderView.ShowView ("Please Wait \n Connecting To Network...");
    }

	/// <summary>
	/// Raises the failed to connect to photon event.
	/// </summary>
	void OnFailedToConnectToPhoton()
	{
		GUIManager.Instance.loaderView.HideView ();
		GUIManager.Instance.messageView.ShowViewWithAction ("Connection Failed. \nPlease Try Again", ConnectToPhotonNetwork);
		PhotonNetwork.Disconnect ();
	}

	/// <summary>
	/// Raises the connected to photon network event.
	/// </summary>
	void OnConnectedToPhotonNetwork()
	{
		GUIManager.Instance.loaderView.HideView ();
	}

	/// <summary>
	/// Raises the facebook login event.
	/// </summary>
	/// <param name="isLoggedIn">If set to <c>true</c> is logged in.</param>
	void OnFacebookLogin(bool isLoggedIn)
	{
		if(isLoggedIn)
		{
			GameManager.Instance.IsPlayAsGuest = false;
			GUIManager.Instance.loaderView.SetLoadingText ("Fetching User \n Profile Data..");
		}else
		{
			GUIManager.Instance.loaderView.HideView ();
			GUIManager.Instance.messageView.ShowView ("Login Failed.\n Please Try Again.");
		}
		Log ("Login Status : "+isLoggedIn);
	}

	/// <summary>
	/// Raises the facebook user all details aquired event.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	void OnFacebookUserAllDetailsAquired(bool state)
	{
		if(state)
		{
			GameManager.Instance.IsPlayAsGuest = false;
			DataManager.Instance.UserID = FacebookManager.Instance.user.id;
			GUIManager.Instance.loaderView.HideView ();
			HideView ();
			GUIManager.Instance.mainView.SetPlayerName (FacebookManager.Instance.user.name);
			GUIManager.Instance.mainView.ShowView ();
		}
	}

	/// <summary>
	/// Raises the FB login pressed event.
	/// </summary>
	public void OnFBLogin()
	{
        l.ShowView();
	}

	/// <summary>
	/// Raises the play as guest event.
	/// </summary>
	public void OnPlayAsGuest()
	{
		guestNameText.text = "Guest"+UnityEngine.Random.Range (10000, 99999);
		guestNameForm.SetActive (true);
	}

	/// <summary>
	/// Raises the guest start game event.
	/// </summary>
	public void OnGuestStartGame()
	{
		guestNameForm.SetActive (false);
		GameManager.Instance.IsPlayAsGuest = true;
		GUIManager.Instance.mainView.SetPlayerName (guestNameText.text);
		GUIManager.Instance.mainView.ShowView ();
		HideView ();
	}

	/// <summary>
	/// Raises the guest name value edit over event.
	/// </summary>
	public void OnGuestNameValueEditOver()
	{
		if(guestNameText.text.Equals(string.Empty))
		{
			guestNameText.text = "Guest"+UnityEngine.Random.Range (10000, 99999);
		}
	}

	/// <summary>
	/// Closes the guest form.
	/// </summary>
	public void CloseGuestForm()
	{
		guestNameForm.SetActive (false);
	}
}
