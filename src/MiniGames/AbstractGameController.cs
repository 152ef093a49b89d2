using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// The scene side of a mini-game, with the windows that start it, sell to it and end it.
	/// </summary>
	public abstract class AbstractGameController : MonoBehaviour
	{
		public WindowsManager windowsManager;

		public bool IsGameEnded { get; set; }

		public virtual void Awake() { }

		public virtual void Rewarded() { }

		public virtual void ItemBought(int id) { }

		public virtual void Restart() { }

		public virtual void RestartLevel() { }

		public virtual void UpdateTexts() { }
	}
}
