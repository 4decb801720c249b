/*
 * Turns JSON strings about Wi-Fi scans, connections and failures into static C# events for other
 * scripts, and each handler does nothing when no one has subscribed. Scan data comes in two
 * shapes. WifiScanResult takes a flat JSON array of network names. _onWifiScanResult takes an
 * array of three parallel arrays holding names, security modes and connection flags.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


public class WifiCallbacks : MonoBehaviour
{
    public delegate void OnWifiScanResult(List<string> SSIDS,List<string> securityModes,List<bool> isConnected);
    public static event OnWifiScanResult onWifiScanResult;

    public static event OnConnectedToWifiNetwork onConnectedToWifiNetwork;
    public delegate void OnConnectedToWifiNetwork(string SSID);

    public static event OnFailToConnectToHotSpot onFailToConnectToHotSpot;
    public delegate void OnFailToConnectToHotSpot(string message);

    public void WifiScanResult(string data)
    {
        if (onWifiScanResult != null)
        {
            List<object> ssids = Json.Deserialize(data) as List<object>;
            if (ssids != null && ssids.Count>0)
            {
                // Only names exist in this shape, so the security and connection lists are passed
                // as null; an empty or non-array payload sends all three as null.
                onWifiScanResult(ssids.ConvertAll<string>(x=>x.ToString()),null,null);
            }
            else
                onWifiScanResult(null, null, null);
        }
    }

    public void _onWifiScanResult(string data)
    {

        if (onWifiScanResult != null)
        {
            List<object> scanResult = Json.Deserialize(data) as List<object>;
            if (scanResult != null && scanResult.Count > 1)
            {

                List<object> SSIDS = (List<object>)scanResult[0];
                List<object> securityModes = (List<object>)scanResult[1];
                List<object> isConnecteds = (List<object>)scanResult[2];
                
                List<bool>  _isConnecteds=new List<bool>();
                foreach (var item in isConnecteds)
                {
                    // Each flag is parsed from its text form, so it must read as true or false, in
                    // any letter case.
                    _isConnecteds.Add(bool.Parse(item.ToString()));
                }

                onWifiScanResult(SSIDS.ConvertAll<string>(x => x.ToString()), securityModes.ConvertAll<string>(x => x.ToString()), _isConnecteds);
            }
            else
                onWifiScanResult(null, null, null);

        }


    }
    
    public void _onConnectedToWifiNetwork(string SSID)
    {
      // A reported name of "<unknown ssid>" is dropped rather than forwarded.
      if (onConnectedToWifiNetwork != null && !SSID.Equals("<unknown ssid>"))
      {
          onConnectedToWifiNetwork(SSID);
       }
     }

    public void _onWifiConnectionFailed(string messgae)
    {
        Debug.Log("Failed:  " + messgae);
        if (onFailToConnectToHotSpot != null)
        {
            onFailToConnectToHotSpot(messgae);
        }
    }

}
