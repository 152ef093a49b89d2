/*
 * Value type bundling the game to load, its load options, and callbacks for reading and setting
 * money and for load, unload, end and shop events.
 */
using UnityEngine;
using System;

namespace MiniGames
{
	public struct MiniGameToLoad
	{
		public GameType type;
		public delegate int GetMoneyDelegate();

		public Action<int> setMoney;
		public GetMoneyDelegate getMoney;

		public Action onLoaded;
		public Action<MiniGameData> onUnloaded;
		public Action<bool, bool> onEndGame;
		public Action onNoMoney;
		public Action onMainShop;

		public bool asyncLoad;
		public bool isMission;
		public int level;
	}
}
