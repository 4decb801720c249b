namespace UnityEngine.UI.Extensions
{
    // The pages of the main view (shop 0, heroes 2, multiplayer 3; it opens on StartingScreen,
    // the home page between shop and heroes): GoToScreen snaps to a page, CurrentPage tells which.
    public class HorizontalScrollSnapImproved : MonoBehaviour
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

        public void GoToScreen(int screenIndex)
        {
            currentPage = screenIndex;
        }
    }
}
