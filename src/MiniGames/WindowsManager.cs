using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames
{
	/// <summary>
	/// A mini-game's windows: the start message, the shop and the end. The end is reported to
	/// MG_Controller, and the end window's button leaves the game.
	/// </summary>
	public class WindowsManager : MonoBehaviour
	{
		public GameObject startWindow;
		public Text startText;
		public string[] messages;
		[Space]
		public GameObject shopWindow;
		public GameObject noMoneyPanel;
		/// <summary>
		/// The price of each shop item.
		/// </summary>
		public int[] prices;
		[Space]
		public GameObject endWindow;
		public Text endText;
		public string winText = "You win!";
		public string loseText = "You lose";
		public float winDelay = 1;

		private AbstractGameController game;
		private AbstractMiniGameController controller;
		private Action onStart;

		public void Init(AbstractGameController game, AbstractMiniGameController controller, Action onStart)
		{
			this.game = game;
			this.controller = controller;
			this.onStart = onStart;
			startWindow.SetActive(false);
			shopWindow.SetActive(false);
			endWindow.SetActive(false);
		}

		public void ShowStartMessage(int id)
		{
			startText.text = messages[Mathf.Clamp(id, 0, messages.Length - 1)];
			startWindow.SetActive(true);
		}

		/// <summary>
		/// The start window's button.
		/// </summary>
		public void StartGame()
		{
			startWindow.SetActive(false);
			if (onStart != null)
				onStart();
		}

		public void ShowShop(bool show)
		{
			shopWindow.SetActive(show);
			noMoneyPanel.SetActive(false);
		}

		/// <summary>
		/// A shop item's button: pays for it with the game's money, or says there is not enough.
		/// </summary>
		public void Buy(int id)
		{
			if (MG_Controller.TryBuy(prices[id]))
				game.ItemBought(id);
			else
				noMoneyPanel.SetActive(true);
			game.UpdateTexts();
		}

		/// <summary>
		/// The no-money panel's button.
		/// </summary>
		public void CloseNoMoney()
		{
			noMoneyPanel.SetActive(false);
			if (controller.onNoMoneyClosed != null)
				controller.onNoMoneyClosed();
		}

		public IEnumerator DelayedWin()
		{
			yield return new WaitForSecondsCustom(winDelay);
			EndGame(true, controller.Level >= messages.Length - 1);
		}

		public void EndGame(bool win, bool last)
		{
			game.IsGameEnded = true;
			endText.text = win ? winText : loseText;
			endWindow.SetActive(true);
			MG_Controller.EndGame(win, last);
		}

		/// <summary>
		/// The end window's button.
		/// </summary>
		public void Exit()
		{
			MG_Controller.Unload();
		}
	}
}
