/*
 * Names the mini-games; MG_Controller loads the scene named after each.
 */
namespace MiniGames
{
	public enum GameType
	{
		match3,
		towerDefence,
		puzzle
	}
}
