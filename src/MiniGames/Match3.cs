/*
 * Sets up a match-three level. The base Init first records the mission flag and the clamped level,
 * and the board size, swap limit, score targets and item counts are then read from the settings.
 */
namespace MiniGames
{
	public class Match3 : AbstractMiniGameController
	{
		public int Rows { get; protected set; }
		public int SwapCount { get; protected set; }
		public int ScoreToWin { get; protected set; }
		public int Score2ToWin { get; protected set; }
		public int[] ItemsCounts { get; protected set; }
		public int RewardedItemsCount { get; protected set; }

		public Match3() : base(GameType.match3) { }

		public override void Init(MiniGamesSO settingsSO, MiniGameToLoad gameToLoad)
		{
			base.Init(settingsSO, gameToLoad);
			// Mission and free-play levels come from separate tables, both indexed by
			// ClampedLevel, so a level past the last replays the final entry.
			MiniGamesSO.LevelM3 level = (IsMission ? settingsSO.match3.levels : settingsSO.match3.levelsEG)[ClampedLevel];
			Rows = level.rows;
			SwapCount = level.swapCount;
			ScoreToWin = level.scoreToWin;
			Score2ToWin = level.score2ToWin;
			ItemsCounts = settingsSO.match3.itemsCounts;
			RewardedItemsCount = settingsSO.match3.rewardedItemsCount;
		}
	}
}
