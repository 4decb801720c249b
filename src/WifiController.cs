/*
 * Drives an Android Java Wi-Fi object created in Awake, and each public method forwards one call
 * to it. The calls cover turning Wi-Fi on or off, starting, stopping and checking a hotspot,
 * scanning and connecting. Awake also stores the instance in a static field and subscribes to
 * WifiCallbacks events, which OnDestroy removes again. It also sizes a layout grid from the
 * screen. When isTesting is set, OnGUI draws a button for each action and text fields for SSID,
 * password and security mode.
 */
using UnityEngine;
using System.Collections.Generic;
using TAG;



// An android native plugin to ForceOn and ForceOff mobile wifi.
public class WifiController : MonoBehaviour
{

    public static WifiController Instance=null;


    public static AndroidJavaObject wifiController;


    /// <summary>
    /// Off by default, so OnGUI draws nothing until this is set.
    /// </summary>
    public bool isTesting=false;

    void Awake()
    {
        Instance=this;

        WifiCallbacks.onWifiScanResult += OnWifiScanResult;
        WifiCallbacks.onConnectedToWifiNetwork += OnConnectedToWifiNetwork;
        
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        wifiController = new AndroidJavaObject("com.tag.wifi.WifiUnity", unityActivity);


        // Layout is fixed from the screen size at Awake: each row step and button is one eighth of
        // the height tall, and each button is a quarter of the width wide. For example, on 1920 by
        // 1080 they are 135 and 480.
        width = Screen.width;
		heigth = Screen.height;

        heigthStep = heigth / 8;
        buttonHeigth = heigthStep;
        buttonWidth = width / 4;
    }

    void OnDestroy()
    {
        WifiCallbacks.onWifiScanResult -= OnWifiScanResult;
        WifiCallbacks.onConnectedToWifiNetwork -= OnConnectedToWifiNetwork;
    }

    void OnConnectedToWifiNetwork(string SSID)
    {
       Debug.Log("CallBack SSIS : " + SSID);

    }

    void OnWifiScanResult(List<string> SSIDS, List<string> securityModes, List<bool> isConnected)
    {
    }

	public void onWifiAvailablebilityStatus(string message)
	{
		Debug.Log("Wifi HotSpot Available : " + message);
	}

    public void onWifiAvailablebilityStatus1(string message)
    {
        Debug.Log("Wifi HotSpot Available : " + message);
    }


    public bool IsWifiHotSpotOn()
    {
        return wifiController.Call<bool>("isWifiHotSpotAvailable");
    }

    public bool IsWifiOn()
    {
        return wifiController.Call<bool>("isWifiOn");
    }

    public void EnableWifi()
    {
        wifiController.Call("enableWifi",true);
    }

    public void DisableWifi()
    {
        wifiController.Call("enableWifi",false);
    }

    public bool StartWifiHotSpot()
    {
        return wifiController.Call<bool>("startHotSpot", "Snakes And Ladders 3D -  PlayerName");
    }

    public bool IsWifiConnected(string SSID)
    {
        return wifiController.Call<bool>("isConnectedViaWifi", SSID);
    }

    public void StopWifiHotSpot()
    {
      wifiController.Call<bool>("stopHotSpot");
    }


    public void ScanWifiHotSpot()
    {
        wifiController.Call("ScanWifiHotSpot");
    }

    public void ConnectToHotSpotWifi(string SSID,string password,string securityMode)
    {
        // "OPEN" is matched exactly and case-sensitively and sends an empty password whatever was
        // typed; any other mode passes the password as given.
        if(securityMode.Equals("OPEN"))
        wifiController.Call("ConnectToHotSpotWifi", SSID,string.Empty);
        else
        wifiController.Call("ConnectToHotSpotWifi", SSID,password);
    }

    private float width, heigth, buttonWidth, buttonHeigth,heigthStep;
    private string SSID=string.Empty, Password = string.Empty, securityMode = string.Empty;

  void OnGUI()
  {
    if (!this.isTesting)
      return;

    // The left column starts at 10% of the width, and the right column mirrors it so its right
    // edge sits 10% in from the right. Rows sit at 1, 2.5, 4 and 5.5 steps down, leaving half a
    // step between buttons.
    if (GUI.Button(new Rect(width * 0.1f, heigthStep, buttonWidth, buttonHeigth), "StartWifi"))
	{
		EnableWifi ();
	}

	if (GUI.Button(new Rect(width - (width*0.1f + buttonWidth), heigthStep, buttonWidth, buttonHeigth), "StopWifi"))
	{
		DisableWifi ();
	}

	if (GUI.Button(new Rect(width*0.1f, heigthStep*2.5f , buttonWidth, buttonHeigth), "StartHotSpot"))
	{
		StartWifiHotSpot ();
	}

	if (GUI.Button(new Rect(width - (width*0.1f + buttonWidth), heigthStep*2.5f , buttonWidth, buttonHeigth), "StopHotSpot"))
	{
		StopWifiHotSpot ();
	}

    if (GUI.Button(new Rect(width * 0.1f, heigthStep* 4f , buttonWidth, buttonHeigth), "ScanWifi"))
    {
        ScanWifiHotSpot();
    }

    if (GUI.Button(new Rect(width - (width*0.1f + buttonWidth), heigthStep*4f , buttonWidth, buttonHeigth), "ConnectToWifi"))
    {
        ConnectToHotSpotWifi(SSID,Password,securityMode);
    }

    if (GUI.Button(new Rect(width*0.1f , heigthStep*5.5f , buttonWidth, buttonHeigth), "IsWifiConnected"))
    {
        Debug.Log("Is Connected : " + IsWifiConnected(SSID));
    }

        // The middle column starts at width - width/1.6, which is 37.5% of the width. On a
        // 1920-wide screen it starts at x = 720, between the left column at 192 and the right
        // column at 1248.
        GUI.Label(new Rect(width * 0.1f, heigthStep * 6.75f, buttonWidth, buttonHeigth / 2), "SSID");
        GUI.Label(new Rect(width-(width*0.1f+buttonWidth), heigthStep * 6.75f, buttonWidth, buttonHeigth / 2), "Security Mode");
        GUI.Label(new Rect(width-width/1.6f, heigthStep * 6.75f, buttonWidth, buttonHeigth / 2), "Password");


        // Fields are redrawn each frame from the stored values, so the returned text must be
        // written back for typing to persist.
        SSID = GUI.TextField(new Rect(width* 0.1f, heigthStep * 7f, buttonWidth, buttonHeigth / 2),SSID);
        Password = GUI.TextField(new Rect(width-(width * 0.1f+buttonWidth), heigthStep * 7f, buttonWidth, buttonHeigth / 2), Password);
        securityMode = GUI.TextField(new Rect(width-width / 1.6f, heigthStep * 7f, buttonWidth, buttonHeigth / 2), securityMode);

  }


}
