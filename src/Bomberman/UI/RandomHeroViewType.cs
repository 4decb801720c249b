namespace Bomberman.UI
{
    // Where the hero spin was opened from: zone play or a multiplayer match.
    public enum RandomHeroViewType
    {
        ZONE,
        MULTIPLAYER
    }
}
