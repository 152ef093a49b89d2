using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// The puzzle scene: each part's place is where the scene puts it; the parts are scattered at
	/// the start, and the game is won once every part is back in its place.
	/// </summary>
	public class PuzzleController : AbstractGameController
	{
		public Camera mainCamera;
		public float screenEdgeOffsetPixels = 40;
		public ContactFilter2D contactFilter;
		/// <summary>
		/// Where the parts are scattered, in world units.
		/// </summary>
		public Rect scatterArea;

		private readonly List<PuzzlePart> parts = new List<PuzzlePart>();
		private AbstractMiniGameController puzzle;
		private int placed;

		private static PuzzleController instance;

		public static PuzzleController Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<PuzzleController>();
				return instance;
			}
		}

		public override void Awake()
		{
			base.Awake();
			instance = this;
			puzzle = MG_Controller.GetController<Puzzle>();
			Timer.Init(puzzle);
			IsGameEnded = false;
		}

		private void Start()
		{
			windowsManager.Init(this, puzzle, null);
			foreach (PuzzlePart part in parts)
			{
				Vector3 position = part.transform.position;
				position.x = Random.Range(scatterArea.xMin, scatterArea.xMax);
				position.y = Random.Range(scatterArea.yMin, scatterArea.yMax);
				part.transform.position = position;
			}
			windowsManager.ShowStartMessage(0);
		}

		public void AddPuzzle(PuzzlePart part)
		{
			part.SavePosition(part.transform.position);
			parts.Add(part);
		}

		public void PartsStateChanged(bool partPlaced)
		{
			placed += partPlaced ? 1 : -1;
			if (placed == parts.Count && !IsGameEnded)
			{
				IsGameEnded = true;
				StartCoroutine(windowsManager.DelayedWin());
			}
		}
	}

	public class Puzzle : AbstractMiniGameController
	{
		public Puzzle() : base(GameType.puzzle) { }
	}
}
