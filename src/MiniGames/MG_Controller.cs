using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiniGames
{
	/// <summary>
	/// Runs one mini-game for a request: makes its controller, loads its scene (named after the
	/// game), reports the end and hands the result back. The level reached in each game is saved.
	/// </summary>
	public static class MG_Controller
	{
		private static MiniGameToLoad request;
		private static AbstractMiniGameController controller;
		private static bool win;

		public static int Money
		{
			get { return request.getMoney(); }
			set { request.setMoney(value); }
		}

		public static T GetController<T>() where T : AbstractMiniGameController
		{
			return (T)controller;
		}

		private static string LevelKey(GameType type)
		{
			return "MiniGameLevel_" + type;
		}

		public static void LoadGame(MiniGameToLoad gameToLoad, MiniGamesSO settings)
		{
			request = gameToLoad;
			request.level = PlayerPrefs.GetInt(LevelKey(request.type), 0);
			switch (request.type)
			{
				case GameType.match3: controller = new Match3(); break;
				case GameType.towerDefence: controller = new TowerDefence(); break;
				case GameType.puzzle: controller = new Puzzle(); break;
			}
			controller.Init(settings, request);
			win = false;
			SceneManager.LoadScene(request.type.ToString());
		}

		/// <summary>
		/// Called by the game's windows; a win moves the saved level on.
		/// </summary>
		public static void EndGame(bool isWin, bool last)
		{
			win = isWin;
			if (isWin)
				PlayerPrefs.SetInt(LevelKey(request.type), controller.Level + 1);
			if (request.onEndGame != null)
				request.onEndGame(isWin, last);
		}

		public static void Unload()
		{
			MiniGameData data = new MiniGameData { type = request.type, win = win, level = PlayerPrefs.GetInt(LevelKey(request.type), 0) };
			if (request.onUnloaded != null)
				request.onUnloaded(data);
		}

		/// <summary>
		/// Pays the price when there is money enough; otherwise the request hears of it.
		/// </summary>
		public static bool TryBuy(int price)
		{
			if (Money >= price)
			{
				Money -= price;
				return true;
			}
			if (request.onNoMoney != null)
				request.onNoMoney();
			return false;
		}

		public static void DeleteSaves()
		{
			foreach (GameType type in Enum.GetValues(typeof(GameType)))
				PlayerPrefs.DeleteKey(LevelKey(type));
		}
	}
}
