/*
 * Hosts or joins a local game over an Android Wi-Fi hotspot by calling methods on a Java helper
 * created in Awake and held in the static wifiController. Joining starts when WifiListView raises
 * joinWifi: JoinSpecifiedWifi sets isSearching, and WifiConnectorRoutine retries the connection
 * every two seconds until the connected or failed callback ends it. Hosting goes through a
 * permission request whose callback leads to CheckForHotSpotAndCreate. The two flags make the
 * shared callback events act only while the matching request is pending, and OnCancelGame clears
 * both and stops every loop.
 */
using UnityEngine;
using System.Collections;
using Bomberman;
using System.Collections.Generic;

namespace Bomberman.UI
{


    public class WifiStarterView : BaseView
    {
        /// <summary>
        /// True only while a join is pending; the connected, failed and scan callbacks ignore
        /// events otherwise.
        /// </summary>
        bool isSearching;
        /// <summary>
        /// True from RequestPermmision until the next permission callback arrives.
        /// </summary>
        bool isRequestingPermision;

        /// <summary>
        /// Static, so all instances share one Java helper, and it is replaced whenever an instance
        /// runs Awake.
        /// </summary>
        public static AndroidJavaObject wifiController = null;

        /// <summary>
        /// Text searched for inside scanned SSIDs when joining. Hosting names the hotspot with this
        /// value plus "-Test", e.g. "PowerBombers-Test" with the default, which still contains the
        /// search text.
        /// </summary>
        public string wantedSSID = "PowerBombers";

        private string SSID = string.Empty;
        private string Password = string.Empty;
        private string securityMode = string.Empty;


        public override void Awake()
        {
            base.Awake();

            // The helper's constructor receives the current Unity activity, read from
            // UnityPlayer.currentActivity.
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            wifiController = new AndroidJavaObject("com.tag.wifi.WifiUnity", unityActivity);
            WifiListView.joinWifi += JoinSpecifiedWifi;
            WifiCallbacks.onConnectedToWifiNetwork += OnConnectedToWifiNetwork;
            WifiCallbacks.onFailToConnectToHotSpot += WifiCallbacks_onFailToConnectToHotSpot;
            PermissionCallbacks.permissionRequestCallback += PermissionCallbacks_permissionRequestCallback;
        }

        void OnDestroy()
        {
            // The static events keep a reference to this instance, so the handlers added in Awake
            // are removed here.
            WifiListView.joinWifi -= JoinSpecifiedWifi;
            WifiCallbacks.onConnectedToWifiNetwork -= OnConnectedToWifiNetwork;
            WifiCallbacks.onFailToConnectToHotSpot -= WifiCallbacks_onFailToConnectToHotSpot;
            PermissionCallbacks.permissionRequestCallback -= PermissionCallbacks_permissionRequestCallback;
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        public void CloseAllPanels()
        {
            UIManager.Instance.wifiListView.HideView();
            HideView();
        }

    

        public void OnBack()
        {
            OnCancelGame();
        }

        public void OnCreateHotSpot()
        {
            OfflineGameStarter.Instance.OnHostGame();
            CloseAllPanels();
        }

        public void OnJoinHotSpot()
        {
            OfflineGameStarter.Instance.OnJoinGame();
            CloseAllPanels();
        }

        public void OnCancelGame()
        {
            isSearching = false;
            isRequestingPermision = false;
            // Ends WifiConnectorRoutine and WifiScanHelper, which otherwise loop forever.
            StopAllCoroutines();
            StopHotSpot();
            UIManager.Instance.loaderView.HideView();
            UIManager.Instance.wifiListView.HideView();
            gameObject.SetActive(false);
        }

        private void RequestPermmision()
        {
            isRequestingPermision = true;
            isSearching = false;
            UIManager.Instance.loaderView.ShowView("Configuring Game Please wait..");
            PermissionCallbacks.instance.RequestPermission();
        }

        /// <summary>
        /// Returns true when a hotspot can be started: Wi-Fi was on and has been asked to switch
        /// off, no hotspot was available to stop, or stopHotSpot succeeded. It returns false only
        /// when a hotspot was available and stopping it failed.
        /// </summary>
        private bool StopHotSpot()
        {
            if (wifiController.Call<bool>("isWifiOn"))
            {
                wifiController.Call("enableWifi", false);
                return true;
            }
            else
            {
                if (wifiController.Call<bool>("isWifiHotSpotAvailable"))
                {
                    if (wifiController.Call<bool>("stopHotSpot"))
                    {
                        return true;
                    }
                }
                else
                {
                    //Create directly
                    return true;
                }
                return false;
            }
        }

        private void CheckForHotSpotAndCreate()
        {
            // A false result from either StopHotSpot or startHotSpot falls through to the error
            // message and hides the loader.
            if (StopHotSpot())
            {
                if(wifiController.Call<bool>("startHotSpot", wantedSSID+"-Test"))
                {
                    Debug.Log("HotSpot created and ready to execute..");
                    OfflineGameStarter.Instance.OnHostGame();
                    CloseAllPanels();
                    return;
                }
            }
            UIManager.Instance.messageView.ShowView("Error starting hotspot. Please try again");
            UIManager.Instance.loaderView.HideView();
        }

        private void ScanForWIFI()
        {
            wifiController.Call("ScanWifiHotSpot");
        }

        private void EnableWifiForJoin()
        {
            // Stops any earlier scan loop so that only one WifiScanHelper runs.
            StopAllCoroutines();
            if (!wifiController.Call<bool>("isWifiOn"))
            {
                wifiController.Call("enableWifi", true);
            }
            UIManager.Instance.wifiListView.ShowView();
            // Scans repeat every two seconds until StopAllCoroutines or deactivation ends the
            // loop.
            StartCoroutine("WifiScanHelper");
        }

        private void JoinSpecifiedWifi(string ssid)
        {
            UIManager.Instance.loaderView.ShowView("Configuring Game Please wait..");
            isSearching = true;

            if (!wifiController.Call<bool>("isWifiOn"))
            {
                wifiController.Call("enableWifi", true);
            }
            // Stopping first keeps one retry loop per join. Both calls use the string form because
            // StopCoroutine(string) only stops coroutines that were started by name.
            StopCoroutine("WifiConnectorRoutine");
            StartCoroutine("WifiConnectorRoutine", ssid);
            Debug.Log("After call join wifi last : " + gameObject.activeInHierarchy);

        }

        private void PerformWifiJoinQuery(string ssid)
        {
            if (!wifiController.Call<bool>("isWifiOn"))
            {
                wifiController.Call("enableWifi", true);
            }
            // Runs on every retry, and turns Wi-Fi back on first if it was switched off in the
            // meantime.
            wifiController.Call("ConnectToHotSpotWifi", ssid, string.Empty);

        }

        private void OnConnectedToWifiNetwork(string SSID)
        {
            Debug.Log("On Connected....First");
            // Clearing isSearching first means a repeated connected event cannot start the join
            // twice; connections made while no join is pending are ignored.
            if (isSearching)
            {
                isSearching = false;
                Debug.Log("On Connected....Seatching...");
                OfflineGameStarter.Instance.OnJoinGame();
                CloseAllPanels();
                StopCoroutine("WifiConnectorRoutine");
            }
        }

        private void WifiCallbacks_onFailToConnectToHotSpot(string message)
        {
            Debug.Log("Fail to connect to hotspot   nSJIDfuidb");
            // Only a pending join reacts; it then tears down the whole flow through OnCancelGame.
            if (isSearching)
            {
                UIManager.Instance.loaderView.HideView();
                UIManager.Instance.messageView.ShowView("Failed to connect to hot spot! ");
                OnCancelGame();
                CloseAllPanels();
            }
        }

        private void PermissionCallbacks_permissionRequestCallback(bool success)
        {
            // A callback with no pending request does nothing, and the flag is cleared either way
            // so later callbacks are ignored as well.
            if (isRequestingPermision)
            {
                if (success)
                {
                    CheckForHotSpotAndCreate();
                }
                else
                {
                    UIManager.Instance.loaderView.HideView();
                    UIManager.Instance.messageView.ShowView("Permission denied.");
                    OnCancelGame();
                }
            }
            isRequestingPermision = false;
        }

        private void OnWifiScanResult(List<string> SSIDS, List<string> securityModes, List<bool> isConnected)
        {
            if (isSearching)
            {
                foreach (var ssid in SSIDS)
                {
                    Debug.Log("Find : " + ssid);
                    // Joins the first scanned SSID that contains wantedSSID and stops looking;
                    // JoinSpecifiedWifi restarts the retry loop for that SSID.
                    if (ssid.Contains(wantedSSID))
                    {
                        JoinSpecifiedWifi(ssid);
                        break;
                    }
                }
            }
        }

        IEnumerator WifiConnectorRoutine(string ssid)
        {
            // Runs until OnConnectedToWifiNetwork stops it, a new JoinSpecifiedWifi restarts it,
            // StopAllCoroutines runs or the object becomes inactive.
            while (true)
            {
                PerformWifiJoinQuery(ssid);
                Debug.Log("Connect query : " + ssid);
                yield return new WaitForSeconds(2f);
            }
        }

        IEnumerator WifiScanHelper()
        {
            while (true)
            {
                ScanForWIFI();
                yield return new WaitForSeconds(2f);
            }
        }

    }
}
