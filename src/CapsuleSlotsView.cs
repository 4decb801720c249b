/*
 * Builds one capsule widget per saved capsule under that capsule's slot transform, and adds more
 * widgets as new capsules are announced. Start fills the slots from CapsuleManager's stored list.
 * The onCapsuleAdd handler is subscribed only while this object is enabled and places each newly
 * raised capsule the same way. AddNewCapsule creates a random capsule, stores it, persists it and
 * raises that event, so the event path draws it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CapsuleSlotsView : MonoBehaviour
{
    public GameObject capsuleTemplte;
    /// <summary>
    /// Indexed by PlayerCapsule.CapsuleSlot; a slot number outside this list's range makes
    /// LoadCapsuleInSlot throw.
    /// </summary>
    public List<Transform> capsuleSlots;

    private void Start()
    {
        LoadCapsules();
    }

    private void OnEnable()
    {
        CapsuleManager.onCapsuleAdd += CapsuleManager_onCapsuleAdd;
    }

    private void OnDisable()
    {
        CapsuleManager.onCapsuleAdd -= CapsuleManager_onCapsuleAdd;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void AddNewCapsule()
    {
        if (CapsuleManager.Instance.IsThereEmptyCapsuleSlot())
        {
            Debug.Log("Adding New Capsule");
            List<CapsuleType> capsuleTypes = new List<CapsuleType>() { CapsuleType.LEVEL_CAPSULE_1, CapsuleType.LEVEL_CAPSULE_2, CapsuleType.LEVEL_CAPSULE_3, CapsuleType.LEVEL_CAPSULE_4 };
            PlayerCapsule playerCapsule = new PlayerCapsule();
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to 3 and
            // each of the four types is equally likely.
            playerCapsule.CapsuleType = capsuleTypes[Random.Range(0, capsuleTypes.Count)];
            playerCapsule.CapsuleSlot = CapsuleManager.Instance.GetNextEmptySlot();

            // The capsule is added and written before the event is raised, so listeners that read
            // the stored list already see it.
            CapsuleManager.Instance.PlayerCapsuleData.PlayerCurrentCapsules.Add(playerCapsule);
            CapsuleManager.Instance.WriteCapsuleData();

            CapsuleManager.RaiseOnCapsuleAdd(playerCapsule);
        }
        else
        {
            Debug.Log("All Slot full");
        }
    }

    private void LoadCapsules()
    {
        foreach (var item in CapsuleManager.Instance.PlayerCapsuleData.PlayerCurrentCapsules)
        {
            // Only the four level capsule types get a widget; any other stored type is skipped.
            if (item.CapsuleType == CapsuleType.LEVEL_CAPSULE_1 || item.CapsuleType == CapsuleType.LEVEL_CAPSULE_2 || item.CapsuleType == CapsuleType.LEVEL_CAPSULE_3 || item.CapsuleType == CapsuleType.LEVEL_CAPSULE_4)
            {
                LoadCapsuleInSlot(item);
            }
        }
    }

    private void LoadCapsuleInSlot(PlayerCapsule pc)
    {
        GameObject obj = Instantiate(capsuleTemplte);
        obj.transform.parent = capsuleSlots[pc.CapsuleSlot];
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<CapsuleView>().InitCapsule(pc);
        obj.gameObject.SetActive(true);
        // Zeroing both offsets after parenting makes the widget's rect match its anchor area
        // inside the slot.
        obj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        obj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
    }

    private void CapsuleManager_onCapsuleAdd(PlayerCapsule capsule)
    {
        LoadCapsuleInSlot(capsule);
    }
}
