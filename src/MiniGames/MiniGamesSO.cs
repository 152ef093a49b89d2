using System;
using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// The mini-games' settings: their level tables, for missions and for the endless game, and
	/// their shops.
	/// </summary>
	public class MiniGamesSO : ScriptableObject
	{
		public Match3Settings match3;

		[Serializable]
		public class LevelM3
		{
			public int rows = 8;
			public int swapCount = 20;
			public int scoreToWin = 1000;
			public int score2ToWin;
		}

		[Serializable]
		public class Match3Settings
		{
			public LevelM3[] levels;
			public LevelM3[] levelsEG;
			/// <summary>
			/// The swaps each shop item gives.
			/// </summary>
			public int[] itemsCounts;
			public int rewardedItemsCount = 3;
		}

		public int LevelsCount(GameType type, bool isMission)
		{
			switch (type)
			{
				case GameType.match3: return (isMission ? match3.levels : match3.levelsEG).Length;
				default: return 1;
			}
		}
	}
}
