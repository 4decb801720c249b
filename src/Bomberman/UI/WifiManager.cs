/*
 * Drives the phone's Wi-Fi through an Android plugin object so that one device can host a game on
 * a hotspot and others can find and join it. Start builds the plugin, so every other call must
 * come after it. Each flow first calls StopAllThread, then runs one coroutine that switches
 * radios, waits fixed delays for the change to settle, and polls the plugin. Hosting encodes name,
 * fee and mode into the SSID. Joining decodes the same SSID back into GameManager before handing
 * control to OfflineGameStarter.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

namespace Bomberman.UI
{
    public class WifiManager : BaseView
    {
        public const string WANTED_SSID = "PB";

        /// <summary>
        /// Set in Awake; if more than one instance awakens, the last one wins.
        /// </summary>
        public static WifiManager Instance;

        /// <summary>
        /// Shared by every method here and null until Start runs, so any create, join or reset call
        /// before Start throws.
        /// </summary>
        public static AndroidJavaObject wifiPlugin;
        /// <summary>
        /// Holds the hotspot name this device created or joined; it stays empty until one of those
        /// succeeds.
        /// </summary>
        public static string SSID = string.Empty;

        public override void Awake()
        {
            base.Awake();
            Instance = this;

            // The list view raises joinWifi with the chosen SSID, which starts the join flow
            // below.
            WifiListView.joinWifi += OnJoinSpecificWifi;
        }

        public override void Start()
        {
            base.Start();
            AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            wifiPlugin = new AndroidJavaObject("com.tag.jaywifidemo.WifiAndroidPlugin", currentActivity);
        }

        public void OnCreateHotSpot()
        {
            OnCreateHotSpotAndroid();
        }
         
        public void OnJoinHotSpot()
        {
            OnJoinHotSpotAndroid();
        }

        private void OnCreateHotSpotAndroid()
        {
            if(HasRequiredPermissionForCreateHotspot())
            {
                // Stops any running flow, such as the endless scan loop of the join flow, so that
                // two coroutines never switch the radios at the same time.
                StopAllThread();
                StartCoroutine(DoCreateHotspot());
            }
      
        }

        IEnumerator DoCreateHotspot()
        {
            UIManager.Instance.loaderView.ShowView("Creating Hotspot Please wait..");
            yield return new WaitForSeconds(0.5f);

            // The Wi-Fi client is turned off and any existing hotspot is stopped first, each
            // followed by a one-second wait, so the new SSID is applied from an off state.
            if (wifiPlugin.CallStatic<bool>("IsWifiEnabled"))
            {
                wifiPlugin.CallStatic<bool>("WifiChangeState", false);
                yield return new WaitForSeconds(1f);
            }

            if (wifiPlugin.CallStatic<bool>("isHotSpotOn"))
            {
                wifiPlugin.CallStatic<int>("ChangeHotSpotState", false, string.Empty);
                yield return new WaitForSeconds(1f);
            }

            SSID = SSIDTemplate.GenerateSSID(PlayerData.Instance.UserName, GameManager.Instance.entryFee, GameManager.Instance.multiplayerGameMode);

            // Only a return of 1 counts as success; any other value goes to the error message
            // branch.
            int result = wifiPlugin.CallStatic<int>("ChangeHotSpotState", true, SSID);
            if (result == 1)
            {
                Debug.Log("HotSpot created and ready to execute..");
                yield return new WaitForSeconds(0.25f);
                // Polls every 0.25 s for at most 4 s, so up to 16 checks, because the hotspot may
                // report on a little after the call returns.
                float waitTime = 4f;
                while (!wifiPlugin.CallStatic<bool>("isHotSpotOn") && waitTime > 0)
                {
                    waitTime -= 0.25f;
                    Debug.Log("android n waiting");
                    yield return new WaitForSeconds(0.25f);
                }
                if (wifiPlugin.CallStatic<bool>("isHotSpotOn"))
                {
                    // The loader is left showing here because the host game flow takes over from
                    // this point.
                    OfflineGameStarter.Instance.OnHostGame();
                }
                else
                {
                    UIManager.Instance.loaderView.HideView();
                    UIManager.Instance.messageView.ShowView("Please start hotspot");
                }
            }
            else
            {
                UIManager.Instance.loaderView.HideView();
                UIManager.Instance.messageView.ShowView("Error starting hotspot. Please try again");
            }
        }

        private void OnJoinHotSpotAndroid()
        {
            if (HasRequiredPermissionForJoinHotspot())
            {
                StopAllThread();
                StartCoroutine(DoJoinHotSpot());
            }
        }

        IEnumerator DoJoinHotSpot()
        {
            UIManager.Instance.loaderView.ShowView("Starting wifi Please wait..");
            yield return new WaitForSeconds(0.5f);
            // This is the reverse of hosting: the hotspot must be off and Wi-Fi on before a scan
            // can find other devices.
            if (wifiPlugin.CallStatic<bool>("isHotSpotOn"))
            {
                wifiPlugin.CallStatic<int>("ChangeHotSpotState", false, string.Empty);
                yield return new WaitForSeconds(1f);
            }

            if (!wifiPlugin.CallStatic<bool>("IsWifiEnabled"))
            {
                wifiPlugin.CallStatic<bool>("WifiChangeState", true);
                yield return new WaitForSeconds(1f);
            }

            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.wifiListView.ShowView();
            // Rescans every 2 s with no exit condition. It ends only when StopAllCoroutines runs,
            // from OnJoinSpecificWifi, OnCancelGame or a new create or join.
            while (true)
            {
                wifiPlugin.CallStatic<int>("ScanWifi");
                yield return new WaitForSeconds(2f);
            }
        }

        
        public bool HasRequiredPermissionForCreateHotspot()
        {
            bool isPermissionAllowed = wifiPlugin.CallStatic<bool>("HasRequiredPermissionForCreateHotspot");
            // Returns false after offering the settings page, so the caller aborts; the player
            // must tap create again once permission is granted.
            if (!isPermissionAllowed)
            {
                UIManager.Instance.confirmationView.ShowView("Please, Allow Power Bomers to write settings.", OnAllowWriteSettings, null);
            }
            return isPermissionAllowed;
        }

        private void OnAllowWriteSettings()
        {
            wifiPlugin.CallStatic("OpenActivityForWriteSettings");
        }

        public bool HasRequiredPermissionForJoinHotspot()
        {
            int result = wifiPlugin.CallStatic<int>("HasRequiredPermissionForJoinHotspot");

            // A result of -1 fails without any message and -2 asks for GPS; every other value
            // counts as allowed.
            if (result == -1) return false;

            if (result == -2)
            {
                UIManager.Instance.confirmationView.ShowView("Please, Enable GPS to find games.", OnEnableGPS, null);
                return false;
            }

            return true;
        }

        private void OnEnableGPS()
        {
            wifiPlugin.CallStatic("TurnGPSOn");
        }

        void StopAllThread()
        {
            StopAllCoroutines();
        }

        public void OnCancelGame()
        {
            // Coroutines are stopped before the reset starts, because stopping them afterwards
            // would also kill the reset coroutine.
            StopAllThread();
            ResetWifiHotspot();
            UIManager.Instance.wifiListView.HideView();
            UIManager.Instance.loaderView.HideView();
        }


        public void ResetWifiHotspot()
        {
            StartCoroutine(DoResetWifiHotspot());
        }

        IEnumerator DoResetWifiHotspot()
        {
            if (wifiPlugin.CallStatic<bool>("isHotSpotOn"))
            {
                wifiPlugin.CallStatic<int>("ChangeHotSpotState", false, string.Empty);
                yield return new WaitForSeconds(1f);
            }

            // Wi-Fi is cycled off and then on, so the device always ends with Wi-Fi enabled,
            // whatever state it started in.
            if (wifiPlugin.CallStatic<bool>("IsWifiEnabled"))
            {
                wifiPlugin.CallStatic<bool>("WifiChangeState", false);
                yield return new WaitForSeconds(1f);
            }

            wifiPlugin.CallStatic<bool>("WifiChangeState", true);
        }

        void OnJoinSpecificWifi(string ssid)
        {
            StopAllThread();
            StartCoroutine(DoJoinSpecificWifi(ssid));
        }

        IEnumerator DoJoinSpecificWifi(string ssid)
        {
            UIManager.Instance.loaderView.ShowView("Joining Hotspot Please wait..");
            wifiPlugin.CallStatic("ConnectToHotspot", ssid);
            yield return new WaitForSeconds(2f);
            bool isConnected = false;
            // After a fixed 2 s wait, checks every 0.5 s until 5 s have been counted. That gives
            // at most 10 checks, about 7 s in all, before giving up.
            float timeToGive = 5;
            float waitTime = 0.5f;
            float currentTime = 0;
            while (!isConnected && currentTime < timeToGive)
            {
                isConnected = wifiPlugin.CallStatic<bool>("IsConnectToHotspot", ssid);
                currentTime += waitTime;
                yield return new WaitForSeconds(waitTime);
            }
            if (isConnected)
            {
                SSID = ssid;
                // Fee and mode are read from the joined SSID, so the joiner plays with the host's
                // settings rather than its own.
                SSIDTemplate ssidTemplate = SSIDTemplate.GetSSIDTemplate(SSID);
                GameManager.Instance.entryFee = ssidTemplate.fee;
                GameManager.Instance.multiplayerGameMode = ssidTemplate.mode;
                OfflineGameStarter.Instance.OnJoinGame();
                Debug.Log("JoinSpecificWifi Success");
            }
            else
            {
                UIManager.Instance.loaderView.HideView();
                UIManager.Instance.messageView.ShowView("Failed to connect to hot spot! ");
                Debug.Log("JoinSpecificWifi Fail");
            }
        }
    }
}
