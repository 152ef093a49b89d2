using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// The mini-game's time: it stands still while the game is paused or out of focus.
	/// </summary>
	public static class Timer
	{
		private static AbstractMiniGameController controller;

		public static float DeltaTime
		{
			get { return controller != null && controller.IsTimerActive() ? Time.deltaTime : 0; }
		}

		public static void Init(AbstractMiniGameController miniGameController)
		{
			controller = miniGameController;
		}
	}

	/// <summary>
	/// Waits for seconds of the mini-game's time.
	/// </summary>
	public class WaitForSecondsCustom : CustomYieldInstruction
	{
		private float timeLeft;

		public WaitForSecondsCustom(float seconds)
		{
			timeLeft = seconds;
		}

		public override bool keepWaiting
		{
			get
			{
				timeLeft -= Timer.DeltaTime;
				return timeLeft > 0;
			}
		}
	}
}
