/*
 * Lists DataManager's power-up packs as scrollable items and activates only the content of items
 * near the scroll position. On the first enable, a coroutine builds the items over several frames.
 * Update recomputes every frame which item contents are shown. The static onPackUpdated event lets
 * each pack row refresh its buy or in-use state after a purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LifePackShopView : BaseView
{
    public GameObject packItem;
    public Transform packsContent;
    public ScrollRect scrollRect;
    
    public List<LifeTimePackItem> items;
    /// <summary>
    /// Set only when the coroutine finishes with a non-empty pack list; otherwise the next enable
    /// starts the load again.
    /// </summary>
    private bool isPackSetuped = false;
    private int leadedPack;

    public delegate void OnPackUpdated();
    public static event OnPackUpdated onPackUpdated;
    public static void RaiseOnPackUpdated()
    {
        if (onPackUpdated != null)
        {
            onPackUpdated();
        }
    }

    void Awake()
    {
    }

    private void OnEnable()
    {
        if (!isPackSetuped)
        {
            SetupPacks();
        }
        SetContentVisibility();
    }

    private void OnDisable()
    {

    }

    void Update()
    {
        SetContentVisibility();
    }

    private void SetContentVisibility()
    {

        // Scroll position 1 (top) maps to 1 and 0 (bottom) maps to 124, truncated to an int; for
        // example, 0.5 gives 62.
        int visibleValue = (int)Mathf.Lerp(124, 1, scrollRect.verticalNormalizedPosition);


        // Items within three of that index, seven in all, have their content active; for example,
        // 62 shows items 59 to 65.
        int minRange = visibleValue - 3;
        int maxRange = visibleValue + 3;

        for (int i = 0; i < items.Count; i++)
        {
            items[i].content.SetActive(i >= minRange && i <= maxRange);
        }
    }

    private void SetupPacks()
    {
        StartCoroutine(SetupPacksLoad());
    }

    private IEnumerator SetupPacksLoad()
    {
        if (DataManager.Instance.powerUpPacks != null && DataManager.Instance.powerUpPacks.Count > 0)
        {
            // Starting from the current item count means that, if a disable stops the coroutine
            // mid-load, the next enable resumes after the items already built.
            int index = items.Count; ;

            for (int i = items.Count; i < DataManager.Instance.powerUpPacks.Count; i++)
            {
                GameObject newPackObj = Instantiate(packItem);
                newPackObj.name = string.Empty + index++;
                LifeTimePackItem item = newPackObj.GetComponent<LifeTimePackItem>();
                items.Add(item);
                item.SetPackInfo(DataManager.Instance.powerUpPacks[i]);
                newPackObj.transform.parent = packsContent;
                newPackObj.transform.localScale = Vector3.one;
                newPackObj.SetActive(true);

                // Yields one frame whenever the running index reaches a multiple of 5, which
                // spreads a long pack list over several frames.
                if (index % 5 == 0)
                {
                    yield return null;
                }
            }

            isPackSetuped = true;
        }
    }


    public void OnClose()
    {
        HideView();
    }
}
