/*
 * Keeps a list of nearby Wi-Fi networks in step with scan results while the panel is enabled.
 * Enabling subscribes to WifiCallbacks.onWifiScanResult and disabling unsubscribes, and both clear
 * the list, so each opening starts empty and rows come only from scans received while open. Each
 * scan adds a row for every new recognised SSID and removes rows whose SSID was not reported.
 * RaiseOnJoinWIFI passes an SSID to the static joinWifi event, which WifiStarterView handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bomberman;
using UnityEngine;

namespace Bomberman.UI
{
    public class WifiListView : BaseView
    {
        public delegate void JoinSpecificWIFI(string ssid);

        public static event JoinSpecificWIFI joinWifi;

        public RectTransform container;
        public GameObject itemPrefab;

        /// <summary>
        /// Created in Start, but OnEnable runs before Start on the first activation, which is why
        /// ClearAll accepts a null list.
        /// </summary>
        private List<WifiListItem> allItems;

        public static void RaiseOnJoinWIFI(string ssid)
        {
            // Invoking an event with no subscribers would throw NullReferenceException, so the
            // call is skipped in that case.
            if (joinWifi != null)
            {
                joinWifi(ssid);
            }
        }

        public override void Start()
        {
            base.Start();
            Init();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Debug.Log("panel opeend...");
            WifiCallbacks.onWifiScanResult += OnWifiScanResult;
            ClearAll();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            Debug.Log("panel closed...");
            WifiCallbacks.onWifiScanResult -= OnWifiScanResult;
            ClearAll();
        }

        void Init()
        {
            allItems = new List<WifiListItem>();
        }

        private void ClearAll()
        {
            if (allItems != null)
            {
                for (int i = 0; i < allItems.Count; i++)
                {
                    // Destroys each row object as well as dropping the reference, so no old rows
                    // stay under container.
                    Destroy(allItems[i].gameObject);
                }
                allItems.Clear();
            }
        }

        private void CreateItem(SSIDTemplate ssidTemplate)
        {
            GameObject go = Instantiate(itemPrefab);
            // SetParent keeps the world transform by default, so local position and scale are
            // reset afterwards to lay the row out like the prefab.
            go.transform.SetParent(container);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // The row keeps the template, and OnWifiScanResult later matches rows by its ssid.
            go.GetComponent<WifiListItem>().SetInfo(ssidTemplate, JoinWifi);
            allItems.Add(go.GetComponent<WifiListItem>());
            go.SetActive(true);
            Debug.Log("--------Item created with name - " + ssidTemplate.ssid);
        }

        public override void ShowView()
        {
            base.ShowView();
        }

        public override void HideView()
        {
            // Hiding runs only while the object is active; for an inactive panel the request is
            // just logged.
            if (gameObject.activeSelf)
            {
                HideByDelay(0.1f);
            }
            else
            {
                Debug.Log("HideView fail because view is inactive");
            }
        }

        public void JoinWifi()
        {
        }

        private void OnWifiScanResult(List<string> SSIDS, List<string> securityModes, List<bool> isConnected)
        {
            {
                // SSIDs for which GetSSIDTemplate returns null are skipped, and an SSID that
                // already has a row, or appears twice in one scan, gets only one row.
                foreach (var eachSid in SSIDS)
                {
                    SSIDTemplate ssidTemplate = SSIDTemplate.GetSSIDTemplate(eachSid);
                    if (ssidTemplate != null)
                    {
                        if (allItems.Count(x => x.ssidTemplate.ssid.Equals(eachSid)) == 0)
                        {
                            CreateItem(ssidTemplate);
                        }
                    }
                }

                // Removing a row shifts the later rows down one index, so i steps back to check
                // the same index again. E.g. rows A, B, C with B missing: B is removed at i 1, i
                // returns to 1 and C is checked next.
                for (int i = 0; i < allItems.Count; i++)
                {
                    if (!SSIDS.Contains(allItems[i].ssidTemplate.ssid))
                    {
                        Destroy(allItems[i].gameObject);
                        allItems.Remove(allItems[i]);
                        i--;
                    }
                }

            }


        }

        /// <summary>
        /// Cancels the game through WifiManager before hiding the panel.
        /// </summary>
        public void OnClose()
        {
            WifiManager.Instance.OnCancelGame();
            HideView();
        }

    }
}
