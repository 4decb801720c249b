// Top bar contents in the order of TopBarView.topBarContents.
public enum TopBarContent
{
    MAIN_MENU,
    BONUS_ROUND,
    GAME_JOINING_VIEW,
    OFFLINE_GAMEPLAY_VIEW
}
