 /*
  * Shows the player's stored capsules in fixed chest slots and adds new ones. While enabled, it
  * listens for capsule additions and for player data initialization. AddNewCapsule builds a
  * capsule, appends it to CapsuleManager's list, saves it and then raises the add event. The
  * handler here places that capsule in the slot named by its CapsuleSlot index.
  */
 namespace Bomberman.UI
{
     using UnityEngine;
     using UnityEngine.UI;
 
     public class ChestAreaView : BaseView
     {
         public ChestSlotView[] chestSlotViews;

         void Start()
         {         

         }

         public override void OnEnable()
         {
             base.OnEnable();
             CapsuleManager.onCapsuleAdd+=CapsuleManager_onCapsuleAdd;
             LoadingView.onPlayerDataInit += LoadingView_onPlayerDataInit;
         }

         public override void OnDisable()
         {
             base.OnDisable();
             CapsuleManager.onCapsuleAdd -= CapsuleManager_onCapsuleAdd;
             LoadingView.onPlayerDataInit -= LoadingView_onPlayerDataInit;
         }
         #region Public
         public void Refresh()
         {
             LoadCapsules();
         }

         /// <summary>
         /// When every slot is full it only logs. Otherwise the slot comes from CapsuleManager and
         /// the zone from LevelManager, and the add event is raised only after the data is written.
         /// </summary>
         public void AddNewCapsule(CapsuleType capsuleType)
         {             
             if (CapsuleManager.Instance.IsThereEmptyCapsuleSlot())
             {
                 Debug.Log("Adding New Capsule");
                 PlayerCapsule playerCapsule = new PlayerCapsule();
                 playerCapsule.CapsuleType = capsuleType;
                 playerCapsule.CapsuleSlot = CapsuleManager.Instance.GetNextEmptySlot();
                 playerCapsule.CapsuleZoneId=LevelManager.Instance.GetZoneByTrophies();
                 CapsuleManager.Instance.PlayerCapsuleData.PlayerCurrentCapsules.Add(playerCapsule);
                 CapsuleManager.Instance.WriteCapsuleData();
                 CapsuleManager.RaiseOnCapsuleAdd(playerCapsule);
             }
             else
             {
                 Debug.Log("All Slot full");
             }             
         }
         #endregion

        #region Private
         void LoadCapsuleInSlot(PlayerCapsule playerCapsule)
         {
             Debug.Log(playerCapsule.CapsuleType);
             // CapsuleSlot indexes chestSlotViews directly, so slot 2 loads into
             // chestSlotViews[2].
             chestSlotViews[playerCapsule.CapsuleSlot].Load(playerCapsule);
         }

         /// <summary>
         /// Loads only the four level capsule types; a capsule of any other type in the list gets
         /// no slot view.
         /// </summary>
         void LoadCapsules()
         {
             foreach (PlayerCapsule playerCapsule in CapsuleManager.Instance.PlayerCapsuleData.PlayerCurrentCapsules)
             {
                 if (playerCapsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_1 || playerCapsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_2 || playerCapsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_3 || playerCapsule.CapsuleType == CapsuleType.LEVEL_CAPSULE_4)
                 {
                     LoadCapsuleInSlot(playerCapsule);
                 }
             }
         }
         #endregion

         #region Events
         void CapsuleManager_onCapsuleAdd(PlayerCapsule capsule)
         {
             LoadCapsuleInSlot(capsule);
         }

         void LoadingView_onPlayerDataInit()
         {
             LoadCapsules();
         }
         #endregion

     }
 }
