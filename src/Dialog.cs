using System;

/// <summary>
/// One conversation: the speaker's lines, the mission it belongs to, and what runs at its end.
/// </summary>
[Serializable]
public class Dialog
{
    public Mission mission;
    public string opponentName;
    public string[] lines;
    public Action<Dialog> onEnd;
}
