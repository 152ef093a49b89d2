/*
 * Keeps the data side of a match-three board. Shape tags each piece with its type, cell and bonus.
 * ShapesArray holds the square grid and finds lines, swaps, removals and falls, and Utilities
 * searches for a swap that would make a line and fades the hint pieces. GetMatches builds a run
 * through a piece along each axis and keeps it when it reaches minimumMatches. Swap and Collapse
 * update a Shape's Row and Column together with its grid cell, and UndoSwap repeats the last Swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// One piece of the match-three board: its type, its cell, and whether it is a double piece
	/// (cleared in two matches) or carries a bonus.
	/// </summary>
	public class Shape : MonoBehaviour
	{
		[SerializeField] private string type;
		[SerializeField] private bool isDouble;
		/// <summary>
		/// What a double piece shows once it is a single one.
		/// </summary>
		public Sprite singleSprite;

		public MatchesInfo.BonusType Bonus { get; set; }
		public int Row { get; set; }
		public int Column { get; set; }
		public SpriteRenderer spriteRenderer;

		public string Type { get { return type; } set { type = value; } }
		public bool IsDouble { get { return isDouble; } }

		private void Awake()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public void Assign(string type, int row, int column)
		{
			Type = type;
			Row = row;
			Column = column;
		}

		public bool IsSameType(Shape otherShape)
		{
			// string.Equals compares ordinally; a null other gives false instead of throwing.
			return otherShape != null && string.Equals(type, otherShape.type);
		}

		public void ResetToNonDouble()
		{
			// Only the flag and sprite change; the type stays, so the piece still matches as
			// before.
			isDouble = false;
			spriteRenderer.sprite = singleSprite;
		}
	}

	public class MatchesInfo
	{
		public enum GameState
		{
			None,
			SelectionStarted,
			Animating
		}

		[Flags]
		public enum BonusType
		{
			None = 0,
			DestroyWholeRowColumn = 1
		}

		private readonly List<GameObject> matchedCandies = new List<GameObject>();

		/// <summary>
		/// Distinct drops a piece added twice, as when it lies in both the across and the down
		/// line; the stored list keeps duplicates.
		/// </summary>
		public IEnumerable<GameObject> MatchedCandy { get { return matchedCandies.Distinct(); } }

		public BonusType BonusesContained { get; set; }

		public void AddObjectRange(IEnumerable<GameObject> gameObjects)
		{
			matchedCandies.AddRange(gameObjects);
		}
	}

	public static class BonusTypeUtilities
	{
		public static bool ContainsDestroyWholeRowColumn(MatchesInfo.BonusType bonus)
		{
			// Tests the flag bit alone, so it stays true when other flags are combined with it.
			return (bonus & MatchesInfo.BonusType.DestroyWholeRowColumn) == MatchesInfo.BonusType.DestroyWholeRowColumn;
		}
	}

	/// <summary>
	/// The pieces that moved, and the longest fall among them in cells.
	/// </summary>
	public class AlteredCandyInfo
	{
		private readonly List<GameObject> newCandy = new List<GameObject>();

		public int MaxDistance { get; set; }

		public IEnumerable<GameObject> AlteredCandy { get { return newCandy.Distinct(); } }

		public void AddCandy(GameObject candy)
		{
			if (!newCandy.Contains(candy))
				newCandy.Add(candy);
		}
	}

	public class ShapeInfo
	{
		public int Row { get; set; }
		public int Column { get; set; }
	}

	/// <summary>
	/// The board's cells, [row, column], row 0 at the bottom.
	/// </summary>
	public class ShapesArray
	{
		private readonly GameObject[,] shapes;
		private readonly int minimumMatches;
		private readonly int rows;
		private GameObject backup1, backup2;

		public ShapesArray(int minimumMatches, Match3 match3)
		{
			this.minimumMatches = minimumMatches;
			rows = match3.Rows;
			// The grid is square: both dimensions take match3.Rows, and every bounds check below
			// compares columns against rows as well.
			shapes = new GameObject[rows, rows];
		}

		public int Rows { get { return rows; } }

		public GameObject this[int row, int column]
		{
			get { return shapes[row, column]; }
			set { shapes[row, column] = value; }
		}

		private static Shape ShapeOf(GameObject go)
		{
			return go.GetComponent<Shape>();
		}

		public void Swap(GameObject g1, GameObject g2)
		{
			// Remembered so UndoSwap can pass the same pair again; since the pair's positions were
			// exchanged, that second Swap puts them back.
			backup1 = g1;
			backup2 = g2;
			Shape s1 = ShapeOf(g1), s2 = ShapeOf(g2);
			// Cells are written from the pieces' old positions before those positions are
			// exchanged; with the order reversed both objects would land in the same cells.
			shapes[s1.Row, s1.Column] = g2;
			shapes[s2.Row, s2.Column] = g1;
			int row = s1.Row, column = s1.Column;
			s1.Row = s2.Row;
			s1.Column = s2.Column;
			s2.Row = row;
			s2.Column = column;
		}

		public void UndoSwap()
		{
			Swap(backup1, backup2);
		}

		public List<GameObject> ToList()
		{
			List<GameObject> list = new List<GameObject>();
			// foreach over a two-dimensional array runs row by row, so row 0 comes first, column 0
			// upward.
			foreach (GameObject go in shapes)
				if (go != null)
					list.Add(go);
			return list;
		}

		public IEnumerable<GameObject> GetMatches(IEnumerable<GameObject> gos)
		{
			List<GameObject> matches = new List<GameObject>();
			foreach (GameObject go in gos)
				matches.AddRange(GetMatches(go).MatchedCandy);
			// A piece reached from several starting pieces appears once.
			return matches.Distinct();
		}

		/// <summary>
		/// The line of the piece's type through it, across and down, each kept when it is long
		/// enough; a bonus piece in a kept line takes its whole row or column.
		/// </summary>
		public MatchesInfo GetMatches(GameObject go)
		{
			MatchesInfo info = new MatchesInfo();
			Shape shape = ShapeOf(go);
			foreach (bool across in new[] { true, false })
			{
				// Line(shape, 0, 1) walks the columns of the piece's row; Line(shape, 1, 0) walks
				// the rows of its column.
				List<GameObject> line = across ? Line(shape, 0, 1) : Line(shape, 1, 0);
				// With minimumMatches 3, the piece plus two same-type neighbours gives Count 3 and
				// is kept; the piece plus one gives 2 and is skipped.
				if (line.Count < minimumMatches)
					continue;
				if (line.Any(g => BonusTypeUtilities.ContainsDestroyWholeRowColumn(ShapeOf(g).Bonus)))
				{
					// The bonus replaces the run with every occupied cell of the piece's whole row
					// (across) or column (down), indices 0 to rows - 1.
					line = Enumerable.Range(0, rows).Select(i => across ? shapes[shape.Row, i] : shapes[i, shape.Column]).Where(g => g != null).ToList();
					info.BonusesContained |= MatchesInfo.BonusType.DestroyWholeRowColumn;
				}
				info.AddObjectRange(line);
			}
			return info;
		}

		private List<GameObject> Line(Shape shape, int rowStep, int columnStep)
		{
			// The cell's own piece comes first, so Count is at least 1; the negative side is
			// walked before the positive side.
			List<GameObject> line = new List<GameObject> { shapes[shape.Row, shape.Column] };
			foreach (int direction in new[] { -1, 1 })
			{
				int row = shape.Row + rowStep * direction, column = shape.Column + columnStep * direction;
				// A walk stops at the grid edge, at an empty cell or at a piece of another type.
				while (row >= 0 && row < rows && column >= 0 && column < rows && shapes[row, column] != null && ShapeOf(shapes[row, column]).IsSameType(shape))
				{
					line.Add(shapes[row, column]);
					row += rowStep * direction;
					column += columnStep * direction;
				}
			}
			return line;
		}

		public void Remove(GameObject item)
		{
			Shape shape = ShapeOf(item);
			// The cell is cleared only while it still holds this very object, so another piece
			// that has taken the cell stays.
			if (shapes[shape.Row, shape.Column] == item)
				shapes[shape.Row, shape.Column] = null;
		}

		/// <summary>
		/// Lets the pieces of the columns fall into the empty cells below them.
		/// </summary>
		public AlteredCandyInfo Collapse(IEnumerable<int> columns)
		{
			AlteredCandyInfo collapseInfo = new AlteredCandyInfo();
			foreach (int column in columns)
			{
				// empty counts the holes seen so far from the bottom, and each piece falls by that
				// count: with rows 0 and 1 empty and pieces at rows 2 and 3, they move to 0 and 1
				// and MaxDistance becomes 2.
				int empty = 0;
				for (int row = 0; row < rows; row++)
				{
					if (shapes[row, column] == null)
					{
						empty++;
					}
					else if (empty > 0)
					{
						GameObject go = shapes[row, column];
						shapes[row - empty, column] = go;
						shapes[row, column] = null;
						ShapeOf(go).Row = row - empty;
						collapseInfo.MaxDistance = Mathf.Max(collapseInfo.MaxDistance, empty);
						collapseInfo.AddCandy(go);
					}
				}
			}
			return collapseInfo;
		}

		public IEnumerable<ShapeInfo> GetEmptyItemsOnColumn(int column)
		{
			List<ShapeInfo> empty = new List<ShapeInfo>();
			// Listed bottom to top; after Collapse these are the top cells of the column.
			for (int row = 0; row < rows; row++)
				if (shapes[row, column] == null)
					empty.Add(new ShapeInfo { Row = row, Column = column });
			return empty;
		}
	}

	public static class Utilities
	{
		public static float opacityAnimationFrameDelay = 0.05f;

		public static bool AreVerticalOrHorizontalNeighbors(Shape s1, Shape s2)
		{
			// Same row or column and a combined distance of 1: (2,3) and (2,4) qualify, (2,3) and
			// (3,4) do not.
			return (s1.Column == s2.Column || s1.Row == s2.Row) && Mathf.Abs(s1.Column - s2.Column) + Mathf.Abs(s1.Row - s2.Row) == 1;
		}

		/// <summary>
		/// The pieces of a line that one swap would make, or null when no swap makes one.
		/// </summary>
		public static IEnumerable<GameObject> GetPotentialMatches(ShapesArray shapes)
		{
			foreach (GameObject go in shapes.ToList())
			{
				Shape shape = go.GetComponent<Shape>();
				// Only the right and upper neighbours are tried, which covers each adjacent pair
				// once; Neighbour gives null past the top or right edge.
				foreach (GameObject other in new[] { Neighbour(shapes, shape.Row, shape.Column + 1), Neighbour(shapes, shape.Row + 1, shape.Column) })
				{
					if (other == null)
						continue;
					// The trial swap is made on the live grid and undone right away, so the grid
					// and the pieces' Row and Column are as before on return.
					shapes.Swap(go, other);
					List<GameObject> matches = shapes.GetMatches(go).MatchedCandy.Union(shapes.GetMatches(other).MatchedCandy).ToList();
					shapes.UndoSwap();
					// The first swap that yields a line ends the search, in ToList order.
					if (matches.Count > 0)
						return matches;
				}
			}
			return null;
		}

		private static GameObject Neighbour(ShapesArray shapes, int row, int column)
		{
			return row >= shapes.Rows || column >= shapes.Rows ? null : shapes[row, column];
		}

		/// <summary>
		/// Fades the pieces out a little and back in, one step each opacityAnimationFrameDelay.
		/// </summary>
		public static IEnumerator AnimatePotentialMatches(IEnumerable<GameObject> potentialMatches)
		{
			// Alpha falls by 0.1 from 1 toward 0.3, then rises by 0.1 back toward 1, with a wait
			// of opacityAnimationFrameDelay (0.05 s by default) after each step.
			for (float alpha = 1f; alpha >= 0.3f; alpha -= 0.1f)
			{
				SetAlpha(potentialMatches, alpha);
				yield return new WaitForSecondsCustom(opacityAnimationFrameDelay);
			}
			for (float alpha = 0.3f; alpha <= 1f; alpha += 0.1f)
			{
				SetAlpha(potentialMatches, alpha);
				yield return new WaitForSecondsCustom(opacityAnimationFrameDelay);
			}
		}

		private static void SetAlpha(IEnumerable<GameObject> gos, float alpha)
		{
			foreach (GameObject go in gos)
			{
				// A piece destroyed since the hint was found compares equal to null in Unity and
				// is skipped.
				if (go == null)
					continue;
				SpriteRenderer renderer = go.GetComponent<Shape>().spriteRenderer;
				Color color = renderer.color;
				color.a = alpha;
				renderer.color = color;
			}
		}
	}

	/// <summary>
	/// Destroys its object after the seconds.
	/// </summary>
	public class SelfDestroyer : MonoBehaviour
	{
		public void Destroy(float seconds)
		{
			// Two arguments resolve to the inherited Object.Destroy overload, which destroys the
			// object after the delay.
			Destroy(gameObject, seconds);
		}
	}

	public static class Extensions
	{
		public static T RandomItem<T>(this T[] array)
		{
			// The int Random.Range excludes its upper bound, giving an index from 0 to Length - 1;
			// an empty array throws.
			return array[UnityEngine.Random.Range(0, array.Length)];
		}

		/// <summary>
		/// The vector with z at 0.
		/// </summary>
		public static Vector3 XY(this Vector3 vector)
		{
			return new Vector3(vector.x, vector.y, 0);
		}
	}
}
