/// <summary>
/// What a mission counts: collected items, an ended dialog, a won mini-game or a travel forward.
/// </summary>
public enum MissionType
{
    collect,
    dialog,
    miniGame,
    nextLevel
}
