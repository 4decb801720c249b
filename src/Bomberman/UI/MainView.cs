/*
 * Hosts the main menu pages in a horizontal snap scroller and gives other views access to the
 * shop, home, multiplayer and header sub-views. Showing it hides the zone gameplay view, refreshes
 * the chest area and resets the multiplayer panel when one is assigned. Public methods jump the
 * scroller to fixed page indices.
 */
using UnityEngine;

namespace Bomberman.UI
{
    public class MainView : BaseView
    {
        public UnityEngine.UI.Extensions.HorizontalScrollSnapImproved hScrollSnap;
        public ShopView shopView;
        public HomeView homeView;
        public MultiplayerView multiplayerView;
        public HeaderView headerView;
        
        #region UNITY_BUILTIN_METHODS
        public override void Awake()
        {
            base.Awake();
        }

        public override void ShowView()
        {
            // The gameplay view is hidden before the base show, so the two views are not left up
            // together.
            UIManager.Instance.zoneGamePlayView.HideView();
            base.ShowView();
            UIManager.Instance.chestAreaView.Refresh();
			// multiplayerView may be left unassigned, and in that case no reset is done.
			if (multiplayerView != null) {
				multiplayerView.ResetPanel();
			}
        }

        void Update()
        {
        
        }

        #endregion


        #region PUBLIC_METHODS

        public void GoToMultiplayerPage()
        {
            // Page indices follow the order of pages in the scroller: page 3 is multiplayer and
            // page 0 is the shop.
            hScrollSnap.GoToScreen(3);
        }

        public void GoToShop()
        {
            hScrollSnap.GoToScreen(0);
        }


        #endregion

    }
}
