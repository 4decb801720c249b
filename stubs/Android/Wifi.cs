// Stand-in for the phone's Wi-Fi plugins (com.tag.jaywifidemo.WifiAndroidPlugin, com.tag.wifi.WifiUnity): a hotspot is a file named by its SSID in the folder UNITY_WIFI_DIR (default /tmp/unity-wifi) that this machine's processes share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace AndroidDevice
{
    static class Radio
    {
        internal static bool wifiOn = true;
        static string hotspot, joined;

        static Radio()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => StopHotspot();
        }

        static string Dir => Engine.Folder("UNITY_WIFI_DIR", Path.Combine(Path.GetTempPath(), "unity-wifi"));

        internal static bool HotspotOn => hotspot != null && File.Exists(Path.Combine(Dir, hotspot));

        internal static bool StartHotspot(string ssid)
        {
            StopHotspot();
            File.WriteAllText(Path.Combine(Dir, ssid), "");
            hotspot = ssid;
            return true;
        }

        internal static bool StopHotspot()
        {
            if (hotspot == null)
                return false;
            File.Delete(Path.Combine(Dir, hotspot));
            hotspot = null;
            return true;
        }

        internal static void SetWifi(bool on)
        {
            wifiOn = on;
            if (!on)
                joined = null;
        }

        static List<string> Listed() => Directory.GetFiles(Dir).Select(Path.GetFileName).OrderBy(s => s).ToList();

        internal static bool Join(string ssid) => (joined = Listed().Contains(ssid) ? ssid : null) != null;
        internal static bool IsJoined(string ssid) => joined == ssid && Listed().Contains(ssid);

        // A scan takes a while: the plugin answers two frames later through WifiCallbacks: SSIDs, security modes and connected flags.
        internal static void Scan()
        {
            var ssids = Listed();
            Action later = null;
            later = () =>
            {
                Engine.Frame -= later;
                Answer("WifiCallbacks", "_onWifiScanResult", JsonConvert.SerializeObject(new object[] { ssids, ssids.Select(s => "OPEN"), ssids.Select(IsJoined) }));
            };
            Engine.Frame += later;
        }

        internal static void Answer(string objectName, string method, string arg) =>
            Engine.Post(() =>
            {
                var g = GameObject.Find(objectName);
                if (g)
                    g.SendMessage(method, arg);
                else
                    Debug.LogError("Android plugin: no object " + objectName + " for " + method);
            });
    }

    public class WifiAndroidPlugin
    {
        public WifiAndroidPlugin(object activity) { }
        public static bool IsWifiEnabled() => Radio.wifiOn;
        public static bool WifiChangeState(bool on)
        {
            Radio.SetWifi(on);
            return true;
        }
        public static bool isHotSpotOn() => Radio.HotspotOn;
        public static int ChangeHotSpotState(bool on, string ssid)
        {
            if (on)
                Radio.StartHotspot(ssid);
            else
                Radio.StopHotspot();
            return 1;
        }
        public static int ScanWifi()
        {
            Radio.Scan();
            return 1;
        }
        public static bool HasRequiredPermissionForCreateHotspot() => true;
        public static int HasRequiredPermissionForJoinHotspot() => 1;
        public static void OpenActivityForWriteSettings() { }
        public static void TurnGPSOn() { }
        public static void ConnectToHotspot(string ssid) => Radio.Join(ssid);
        public static bool IsConnectToHotspot(string ssid) => Radio.IsJoined(ssid);
    }

    public class WifiUnity
    {
        public WifiUnity(object activity) { }
        public bool isWifiOn() => Radio.wifiOn;
        public void enableWifi(bool on) => Radio.SetWifi(on);
        public bool isWifiHotSpotAvailable() => Radio.HotspotOn;
        public bool startHotSpot(string ssid) => Radio.StartHotspot(ssid);
        public bool stopHotSpot() => Radio.StopHotspot();
        public bool isConnectedViaWifi(string ssid) => Radio.IsJoined(ssid);
        public void ScanWifiHotSpot() => Radio.Scan();
        /// <summary>
        /// The password is ignored here, so any hotspot in the shared folder joins at once, while a
        /// real Wi-Fi join checks the key of a secured network. This matches Scan, which reports
        /// every SSID as OPEN.
        /// </summary>
        public void ConnectToHotSpotWifi(string ssid, string password)
        {
            if (Radio.Join(ssid))
                Radio.Answer("WifiCallbacks", "_onConnectedToWifiNetwork", ssid);
            else
                Radio.Answer("WifiCallbacks", "_onWifiConnectionFailed", "No network named " + ssid);
        }
    }
}
