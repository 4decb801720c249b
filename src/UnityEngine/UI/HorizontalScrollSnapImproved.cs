namespace UnityEngine.UI.Extensions
{
    // A HorizontalScrollSnap that tells which page shows. The main view's pages: shop 0, heroes 2,
    // multiplayer 3; it opens on StartingScreen, the home page between shop and heroes.
    public class HorizontalScrollSnapImproved : HorizontalScrollSnap
    {
        public int StartingScreen = 1;
        private int currentPage = -1;

        public int CurrentPage
        {
            get
            {
                return currentPage < 0 ? StartingScreen : currentPage;
            }
        }

        public new void GoToScreen(int screenIndex)
        {
            currentPage = screenIndex;
            base.GoToScreen(screenIndex);
        }
    }
}
