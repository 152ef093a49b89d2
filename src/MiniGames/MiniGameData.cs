namespace MiniGames
{
	/// <summary>
	/// What a mini-game hands back when it unloads: the game, whether it was won and the level
	/// reached.
	/// </summary>
	public class MiniGameData
	{
		public GameType type;
		public bool win;
		public int level;
	}
}
