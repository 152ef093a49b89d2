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
		public TowerDefenceSettings towerDefence;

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

		[Serializable]
		public class LevelTD
		{
			public int enemiesCount = 10;
			public float spawnRate = 0.5f;
			public float moveSpeed = 1;
		}

		/// <summary>
		/// The endless game's values grow with the level up to maxLevelEG; from there on the
		/// impossible table is played.
		/// </summary>
		[Serializable]
		public class TowerDefenceSettings
		{
			public LevelTD[] levels;
			public LevelTD[] levelsEG;
			public LevelTD[] impossibleLevelsEG;
			public int maxLevelEG = 20;
			public float growthPerLevel = 0.1f;

			public int GetMaxLevelEG()
			{
				return maxLevelEG;
			}

			public float EvaluateValue(float value, int level)
			{
				return value * (1 + growthPerLevel * level);
			}
		}

		public int LevelsCount(GameType type, bool isMission)
		{
			switch (type)
			{
				case GameType.match3: return (isMission ? match3.levels : match3.levelsEG).Length;
				case GameType.towerDefence: return isMission ? towerDefence.levels.Length : Math.Min(towerDefence.levelsEG.Length, towerDefence.impossibleLevelsEG.Length);
				default: return 1;
			}
		}
	}
}
