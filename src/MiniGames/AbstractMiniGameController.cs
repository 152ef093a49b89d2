using System;
using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// The rules side of a mini-game: its level and its state, apart from the scene.
	/// </summary>
	public abstract class AbstractMiniGameController
	{
		public GameType Type { get; private set; }
		public int Level { get; protected set; }
		/// <summary>
		/// The level kept inside the level tables; past the last, the last is played.
		/// </summary>
		public int ClampedLevel { get; protected set; }
		public bool IsMission { get; protected set; }
		public bool Focus { get; set; }
		public Action onNoMoneyClosed;

		protected AbstractMiniGameController(GameType type)
		{
			Type = type;
			Focus = true;
		}

		public virtual void Init(MiniGamesSO settingsSO, MiniGameToLoad gameToLoad)
		{
			IsMission = gameToLoad.isMission;
			Level = gameToLoad.level;
			ClampedLevel = Mathf.Clamp(Level, 0, settingsSO.LevelsCount(Type, IsMission) - 1);
		}

		/// <summary>
		/// The game's time runs while it has focus and is not paused.
		/// </summary>
		public bool IsTimerActive()
		{
			return Focus && Time.timeScale > 0;
		}
	}
}
