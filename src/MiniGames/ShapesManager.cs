/*
 * Runs a match-three board on a square grid whose side comes from Match3.Rows. It builds a board
 * with no starting matches, reads mouse presses to select a piece and swap it with a neighbour,
 * then clears matches, drops the remaining pieces, refills columns and repeats until no match is
 * left. Update drives a small state machine (None, SelectionStarted, Animating) and hands each
 * accepted swap to the FindMatchesAndCollapse coroutine, which sets the state back to None only if
 * the game goes on. RestartLevel must run before play, since it picks the level prefab set, sets
 * prefab types and lays out the board and spawn points. Score, second score and swap count feed
 * the win and lose checks and the text fields, and an idle coroutine highlights a possible move
 * after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace MiniGames
{
    public class ShapesManager : AbstractGameController
    {
        [Space]
        public LayerMask itemsMask;

        [Space]
        public float AnimationDuration = 0.2f;
        public float MoveAnimationMinDuration = 0.05f;
        public float ExplosionDuration = 0.3f;
        public float WaitBeforePotentialMatchesCheck = 2f;
        public float OpacityAnimationFrameDelay = 0.05f;

        /// <summary>
        /// Passed to ShapesArray and compared against the merged match count after a swap; a swap
        /// that matches fewer pieces than this is undone.
        /// </summary>
        public int MinimumMatches = 3;
        /// <summary>
        /// Merged match count at which a swap also leaves a row/column bonus on the swapped piece,
        /// e.g. 4 or more pieces with the default value.
        /// </summary>
        public int MinimumMatchesForBonus = 4;
        /// <summary>
        /// Points per matched piece, so a cascade step that clears 5 pieces adds 5 * 60 = 300 to
        /// the score.
        /// </summary>
        public int Match3Score = 60;

        /// <summary>
        /// Row count the layout is sized for; InitializeVariables divides it by Match3.Rows to get
        /// the piece scale, e.g. 8 / 6 gives about 1.33.
        /// </summary>
        public float maxRows = 8;
        /// <summary>
        /// Unscaled cell size; CandySize below holds this value times the scale multiplier.
        /// </summary>
        public Vector2 candySize = new Vector2(0.85f, 0.85f);

        public Camera mainCamera;
        public Transform shapesContainer;
        public Transform bottomRight;

        [Space]
        public Text score2Text;
        public Text swapText;
        public Text moneyText;
        public Text ScoreText;

        [Space]
        public GameObject itemBackPrefab;
        public GameObject ExplosionPrefab;
        public GameObject[] BonusPrefabs;

        public Match3Level[] missionLevels;
        public Match3Level[] levelsEG;
        private Match3Level[] currentLevels;

        public ShapesArray shapes;

        private int score;
        private int score2;
        private int scoreToWin;
        private int score2ToWin;
        private int currentSwap;
        private int bougtSwaps;

        private int skippedStartFrames;

        private float scaleMultiplayer = 1f;
        /// <summary>
        /// Both layout values are overwritten by InitializeVariables before any piece is placed.
        /// </summary>
        private Vector2 BottomLeft = new Vector2(-2.37f, -3.27f);
        private Vector2 CandySize = new Vector2(0.85f, 0.85f);

        /// <summary>
        /// Input is read only in None; Animating blocks new swaps until FindMatchesAndCollapse
        /// finishes.
        /// </summary>
        private MatchesInfo.GameState state = MatchesInfo.GameState.None;

        /// <summary>
        /// First piece pressed, kept while the drag looks for a neighbour and then used as one side
        /// of the swap.
        /// </summary>
        private GameObject hitGo;
        /// <summary>
        /// One world point per column, one cell above the top row, where refill pieces are created
        /// before they fall.
        /// </summary>
        private Vector2[] SpawnPositions;

        private Match3 Match3;

        private GameObject[] CandyPrefabs
        {
            // Reads the prefab set at Match3.ClampedLevel from the level array that RestartLevel
            // chose.
            get { return currentLevels[Match3.ClampedLevel].prefabs; }
        }

        [Serializable]
        public class Match3Level
        {
            public GameObject[] prefabs;
        }

        private List<GameObject> backIcons;
        /// <summary>
        /// Handles kept so StopCheckForPotentialMatches can stop both the hint loop and the hint
        /// animation it started.
        /// </summary>
        private IEnumerator CheckPotentialMatchesCoroutine;
        private IEnumerator AnimatePotentialMatchesCoroutine;

        public override void Awake()
        {
            base.Awake();

            Match3 = MG_Controller.GetController<Match3>();
            // Refreshes money and swap texts when the no-money window closes.
            Match3.onNoMoneyClosed += () =>
            {
                ShowMoney();
                ShowSwap();
            };
            Timer.Init(Match3);
            IsGameEnded = false;
        }

        private void Start()
        {
            // Hands StartCheckForPotentialMatches to windowsManager as its callback, so the hint
            // loop can be started from there.
            windowsManager.Init(this, Match3, StartCheckForPotentialMatches);

            StartCoroutine(DelayedStart());
        }

        private IEnumerator DelayedStart()
        {
            // Builds the board on the next frame rather than inside Start.
            yield return null;

            RestartLevel();

            windowsManager.ShowStartMessage(0);
        }

        private void OnApplicationFocus(bool focus)
        {
            // Passes the application focus state on to Match3.
            Match3.Focus = focus;
        }

        /// <summary>
        /// Gives each candy prefab the type "shape_" plus the part of its name after the first
        /// underscore, e.g. a prefab named "candy_red" gets "shape_red". Each bonus prefab then
        /// takes the name of the first candy prefab whose type contains its own second name part,
        /// or an empty string if none does. A prefab name without an underscore makes Split(...)[1]
        /// throw.
        /// </summary>
        private void InitializeTypesOnPrefabShapesAndBonuses()
        {
            // Setting types for candy prefabs
            foreach (var prefab in CandyPrefabs)
            {
                prefab.GetComponent<Shape>().Type = "shape_" + prefab.name.Split('_')[1].Trim();
            }

            // Setting types for bonus objects prefabs
            foreach (var item in BonusPrefabs)
            {
                var candyWhichContainsBonusPrefabName = CandyPrefabs.Where(x =>
                    x.GetComponent<Shape>().Type.Contains(item.name.Split('_')[1].Trim()));

                if (candyWhichContainsBonusPrefabName != null && candyWhichContainsBonusPrefabName.Count() > 0)
                {
                    try
                    {
                        // Any exception here is swallowed, which leaves that bonus prefab's type
                        // as it was.
                        item.GetComponent<Shape>().Type = candyWhichContainsBonusPrefabName.First().name;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    item.GetComponent<Shape>().Type = string.Empty;
                }
            }
        }

        /// <summary>
        /// Initialize the candyArray on desired positions and prevent matches of 3 on beginning of game.
        /// </summary>
        public void InitializeCandyAndSpawnPositions()
        {
            // Resets counters and computes scale, CandySize and BottomLeft first, because
            // placement below depends on them.
            InitializeVariables();

            if (shapes != null)
            {
                // Old pieces are destroyed only when a previous board exists.
                DestroyAllCandy();
            }

            shapes = new ShapesArray(MinimumMatches, Match3);
            SpawnPositions = new Vector2[Match3.Rows];

            for (var row = 0; row < Match3.Rows; row++)
            {
                // The inner loop also runs to Match3.Rows, so the board is square.
                for (var column = 0; column < Match3.Rows; column++)
                {
                    var newCandy = GetRandomCandy();

                    // Rerolls while the two cells to the left share the new piece's type, so no
                    // horizontal three forms at placement.
                    while (column >= 2 &&
                           shapes[row, column - 1].GetComponent<Shape>().IsSameType(newCandy.GetComponent<Shape>()) &&
                           shapes[row, column - 2].GetComponent<Shape>().IsSameType(newCandy.GetComponent<Shape>()))
                    {
                        newCandy = GetRandomCandy();
                    }
                    // Same reroll against the two cells below, for vertical threes.
                    while (row >= 2 &&
                           shapes[row - 1, column].GetComponent<Shape>().IsSameType(newCandy.GetComponent<Shape>()) &&
                           shapes[row - 2, column].GetComponent<Shape>().IsSameType(newCandy.GetComponent<Shape>()))
                    {
                        newCandy = GetRandomCandy();
                    }

                    InstantiateAndPlaceNewCandy(row, column, newCandy);
                }
            }

            // If any match remains on the finished board, the recursive call destroys it and
            // builds a new one; spawn points are set up only once a board passes this check.
            if (shapes.GetMatches(shapes.ToList()).Count() != 0)
            {
                InitializeCandyAndSpawnPositions();
                return;
            }

            SetupSpawnPositions();
        }

        private void InstantiateAndPlaceNewCandy(int row, int column, GameObject newCandy)
        {
            // Cell (row, column) sits at BottomLeft plus (column * CandySize.x, row *
            // CandySize.y), e.g. column 2, row 1 with a 0.85 cell gives an offset of (1.7, 0.85).
            var candy = Instantiate(newCandy,
                BottomLeft + new Vector2(column * CandySize.x, row * CandySize.y),
                Quaternion.identity, shapesContainer);

            candy.transform.localScale *= scaleMultiplayer;

            // The type comes from the prefab, where InitializeTypesOnPrefabShapesAndBonuses set
            // it, and the row and column tell the piece its grid cell.
            candy.GetComponent<Shape>().Assign(newCandy.GetComponent<Shape>().Type, row, column);
            shapes[row, column] = candy;
        }

        private void SetupSpawnPositions()
        {
            // On a restart the previous background tiles are destroyed and the list is reused.
            if (backIcons != null)
            {
                for (int i = 0; i < backIcons.Count; i++)
                {
                    Destroy(backIcons[i]);
                }

                backIcons.Clear();
                backIcons.Capacity = Match3.Rows * Match3.Rows;
            }
            else
            {
                backIcons = new List<GameObject>(Match3.Rows * Match3.Rows);
            }

            for (var column = 0; column < Match3.Rows; column++)
            {
                // The spawn y offset is Rows * CandySize.y, one cell above the highest row index
                // Rows - 1.
                SpawnPositions[column] = BottomLeft + new Vector2(column * CandySize.x, Match3.Rows * CandySize.y);
                for (var row = 0; row < Match3.Rows; row++)
                {
                    // Background tiles sit at z = 1 and are parented to this object rather than
                    // shapesContainer, so DestroyAllCandy leaves them alone.
                    var iconBack = Instantiate(itemBackPrefab,
                        (Vector3) BottomLeft + new Vector3(column * CandySize.x, row * CandySize.y, 1f),
                        Quaternion.identity, transform);

                    iconBack.transform.localScale *= scaleMultiplayer;

                    backIcons.Add(iconBack);
                }
            }
        }

        public override void Rewarded()
        {
            // Raises the swap limit shown as the base count plus bought swaps.
            bougtSwaps += Match3.RewardedItemsCount;
            ShowSwap();
            ShowMoney();
        }

        public void BuySwap()
        {
            // The shop opens only while no selection or animation is running.
            if (state == MatchesInfo.GameState.None)
            {
                windowsManager.ShowShop(true);
            }
        }

        public override void ItemBought(int id)
        {
            // The id indexes Match3.ItemsCounts to find how many swaps the item adds.
            bougtSwaps += Match3.ItemsCounts[id];

            ShowSwap();
            ShowMoney();
        }

        public override void Restart()
        {
            windowsManager.Init(this, Match3, StartCheckForPotentialMatches);
            RestartLevel();
        }

        /// <summary>
        /// Recreate the board
        /// </summary>
        public override void RestartLevel()
        {
            // Mission and non-mission play use separate prefab sets.
            currentLevels = Match3.IsMission ? missionLevels : levelsEG;

            // Types must be set before the board is built, because the match checks and Assign
            // read them.
            InitializeTypesOnPrefabShapesAndBonuses();

            InitializeCandyAndSpawnPositions();
        }

        private void DestroyAllCandy()
        {
            // Destroys every object the grid still holds; the grid itself is replaced afterwards.
            List<GameObject> gameObjectToRemove = shapes.ToList();

            for (int i = 0; i < gameObjectToRemove.Count; i++)
            {
                Destroy(gameObjectToRemove[i]);
            }
        }

        private void Update()
        {
            // Input is handled only while the Match3 timer is active.
            if (Match3.IsTimerActive())
            {
                if (state == MatchesInfo.GameState.None)
                {
                    // After each rebuild the first 30 frames in this state are skipped before
                    // presses are read.
                    if (skippedStartFrames < 30)
                    {
                        skippedStartFrames++;
                        return;
                    }

                    if (Input.GetMouseButtonDown(0) && Match3.IsTimerActive())
                    {
                        // A zero-direction raycast returns the collider under the pointer, limited
                        // to itemsMask.
                        var hit = Physics2D.Raycast(mainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero,
                            20, itemsMask);

                        if (hit.collider != null && hit.collider.GetComponent<Shape>() != null)
                        {
                            hitGo = hit.collider.gameObject;
                            state = MatchesInfo.GameState.SelectionStarted;
                        }
                    }
                }
                else if (state == MatchesInfo.GameState.SelectionStarted)
                {
                    // While the button stays held, the drag is checked for a move onto a different
                    // piece.
                    if (Input.GetMouseButton(0) && Match3.IsTimerActive())
                    {
                        var hit = Physics2D.Raycast(mainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero,
                            20, itemsMask);

                        if (hit.collider != null && hitGo != hit.collider.gameObject &&
                            hit.collider.GetComponent<Shape>() != null)
                        {
                            // Any swap attempt stops the hint loop and restores hint opacity.
                            StopCheckForPotentialMatches();

                            if (!Utilities.AreVerticalOrHorizontalNeighbors(hitGo.GetComponent<Shape>(),
                                hit.collider.gameObject.GetComponent<Shape>()))
                            {
                                // Moving onto a piece that is not a neighbour cancels the
                                // selection; a new press is needed.
                                state = MatchesInfo.GameState.None;
                            }
                            else if (FixSortingLayer(hitGo, hit.collider.gameObject))
                            {
                                // Animating keeps input off until the coroutine sets the state
                                // back to None.
                                state = MatchesInfo.GameState.Animating;
                                StartCoroutine(FindMatchesAndCollapse(hit));
                            }
                            else
                            {
                                state = MatchesInfo.GameState.None;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Puts the first piece's renderer above the second, sortingOrder 1 against 0, so it draws
        /// on top while both move; if the first is already higher nothing changes. Returns false
        /// when either piece has no renderer, and Update then cancels the swap.
        /// </summary>
        private bool FixSortingLayer(GameObject hitGo, GameObject hitGo2)
        {
            var sp1 = hitGo.GetComponent<Shape>().spriteRenderer;
            var sp2 = hitGo2.GetComponent<Shape>().spriteRenderer;
            if (sp1 == null || sp2 == null)
                return false;
            if (sp1.sortingOrder <= sp2.sortingOrder)
            {
                sp1.sortingOrder = 1;
                sp2.sortingOrder = 0;
            }

            return true;
        }

        private IEnumerator FindMatchesAndCollapse(RaycastHit2D hit2)
        {
            var hitGo2 = hit2.collider.gameObject;
            // The grid is swapped before matching so that GetMatches sees the new positions.
            shapes.Swap(hitGo, hitGo2);

            // Animating Swap
            SoundsManager.Instance.PlaySoundType(SoundType.interactMiniGame);
            hitGo.transform.positionTo(AnimationDuration, hitGo2.transform.position);
            hitGo2.transform.positionTo(AnimationDuration, hitGo.transform.position);

            yield return new WaitForSecondsCustom(AnimationDuration);

            //Getting the matches info
            var hitGomatchesInfo = shapes.GetMatches(hitGo);
            var hitGo2matchesInfo = shapes.GetMatches(hitGo2);

            //Merging the matches from hitGo and hitGO2
            var totalMatches = hitGomatchesInfo.MatchedCandy.Union(hitGo2matchesInfo.MatchedCandy).Distinct();

            //if the swap didn't create any match, animate the swap back
            if (totalMatches.Count() < MinimumMatches) // swap back
            {
                // Animates the pieces back, then UndoSwap restores the grid; totalMatches stays
                // below the minimum, so the loop below is skipped and no swap is counted.
                hitGo.transform.positionTo(AnimationDuration, hitGo2.transform.position);
                hitGo2.transform.positionTo(AnimationDuration, hitGo.transform.position);

                yield return new WaitForSecondsCustom(AnimationDuration);

                shapes.UndoSwap();
            }
            //else, we iterate while there are matches over the minimum
            else
            {
                // Only a swap that produced a match counts toward the swap limit.
                IncreaseSwap(1);
            }

            int doubleCandiesCount = 0;
            // Double pieces add to the second score and prevent a bonus from being created.
            var doubleCandies = totalMatches.Where(x => x.GetComponent<Shape>().IsDouble);
            if (doubleCandies != null)
            {
                doubleCandiesCount = doubleCandies.Count();
            }

            // should we add the destroy whole row/column bonus?
            var addBonus = totalMatches.Count() >= MinimumMatchesForBonus &&
                           !BonusTypeUtilities.ContainsDestroyWholeRowColumn(hitGomatchesInfo.BonusesContained) &&
                           !BonusTypeUtilities.ContainsDestroyWholeRowColumn(hitGo2matchesInfo.BonusesContained) &&
                           doubleCandiesCount == 0;

            // Pick the swapped candy that took part in a match.
            Shape hitGoCache = null;
            if (addBonus)
            {
                // The bonus goes onto hitGo if it took part in a match, otherwise onto hitGo2.
                var hitGoN = hitGomatchesInfo.MatchedCandy.Count() > 0 ? hitGo : hitGo2;
                hitGoCache = hitGoN.GetComponent<Shape>();
            }

            // Each pass scores, clears, collapses and refills, then rescans the whole board; the
            // loop ends when no match of MinimumMatches remains.
            while (totalMatches.Count() >= MinimumMatches)
            {
                // E.g. 4 matched pieces with one double add 4 * 60 = 240 to the score and 1 to the
                // second score.
                IncreaseScore((totalMatches.Count()) * Match3Score, doubleCandiesCount);

                // Remove the matched item and create a new one! 
                foreach (var gameObj in totalMatches)
                {
                    var shape = gameObj.GetComponent<Shape>();
                    // Double pieces stay in the grid: they turn into normal pieces and only an
                    // explosion is shown.
                    if (shape.IsDouble)
                    {
                        shape.ResetToNonDouble();
                        var explosion = GetRandomExplosion();
                        var explosionObject =
                            Instantiate(explosion, gameObj.transform.position, Quaternion.identity, shapesContainer);
                        explosionObject.transform.localScale *= scaleMultiplayer;

                        explosionObject.AddComponent<SelfDestroyer>().Destroy(ExplosionDuration);
                    }
                    else
                    {
                        // Cleared from the grid before being destroyed so Collapse sees the empty
                        // cell.
                        shapes.Remove(gameObj);
                        RemoveFromScene(gameObj);
                    }
                }

                if (addBonus)
                {
                    // CreateBonus writes the bonus into the swapped piece's cell, which the
                    // removal above freed.
                    CreateBonus(hitGoCache);
                }

                // Only the first pass can create a bonus; cascades never do.
                addBonus = false;


                // Only the columns that lost pieces are collapsed and refilled.
                var columns = totalMatches.Select(go => go.GetComponent<Shape>().Column).Distinct();
                //The elements only move if we detected a match.

                // Calculate the gameobjects that were left in the scene after removing the matches.
                var collapsedCandyInfo = shapes.Collapse(columns);

                // Calculate the empty spots and create new items
                var newCandyInfo = CreateNewCandyInSpecificColumns(columns);

                // The longest fall in cells sets one duration for every piece, e.g. 5 cells * 0.05
                // = 0.25 seconds.
                var maxDistance = Mathf.Max(collapsedCandyInfo.MaxDistance, newCandyInfo.MaxDistance);

                // Move the new items that were created and animate them.
                MoveAndAnimate(newCandyInfo.AlteredCandy, maxDistance);
                MoveAndAnimate(collapsedCandyInfo.AlteredCandy, maxDistance);

                yield return new WaitForSecondsCustom(MoveAnimationMinDuration * maxDistance);

                // Fill, if found more matches on the fly: repeat!
                totalMatches = shapes.GetMatches(shapes.ToList()).Distinct();

                doubleCandiesCount = 0;
                doubleCandies = totalMatches.Where(x => x.GetComponent<Shape>().IsDouble);
                if (doubleCandies != null)
                {
                    doubleCandiesCount = doubleCandies.Count();
                }
            }

            // A win needs both targets met; a second target of 0 is always met.
            var isWin = scoreToWin <= score && score2ToWin <= score2;

            // The game ends when used swaps reach the base count plus bought swaps, or on a win; a
            // win is checked first.
            if (currentSwap >= Match3.SwapCount + bougtSwaps || isWin)
            {
                yield return new WaitForSecondsCustom(1);
                if (isWin)
                {
                    SoundsManager.Instance.PlaySoundType(SoundType.win);
                    yield return windowsManager.DelayedWin();
                }
                else
                {
                    // The second argument is true when Match3.Level is the last index of
                    // windowsManager.messages.
                    windowsManager.EndGame(false, Match3.Level == windowsManager.messages.Length - 1);
                }
            }
            else
            {
                // Returning to None re-enables input, and the hint loop starts again.
                state = MatchesInfo.GameState.None;
                StartCheckForPotentialMatches();
            }
        }

        /// <summary>
        /// Places a bonus prefab matching the piece's type in that piece's cell and flags it to
        /// clear a whole row or column; GetBonusFromType throws when no bonus prefab matches.
        /// </summary>
        private void CreateBonus(Shape hitGoCache)
        {
            var bonus = Instantiate(GetBonusFromType(hitGoCache.Type),
                BottomLeft + new Vector2(hitGoCache.Column * CandySize.x, hitGoCache.Row * CandySize.y),
                Quaternion.identity, shapesContainer);

            bonus.transform.localScale *= scaleMultiplayer;

            shapes[hitGoCache.Row, hitGoCache.Column] = bonus;

            var shape = bonus.GetComponent<Shape>();
            shape.Assign(hitGoCache.Type, hitGoCache.Row, hitGoCache.Column);

            shape.Bonus |= MatchesInfo.BonusType.DestroyWholeRowColumn;
        }

        private AlteredCandyInfo CreateNewCandyInSpecificColumns(IEnumerable<int> columnsWithMissingCandy)
        {
            // Fills the empty cells of the given columns with random pieces created at the
            // column's spawn point and records them for the fall animation.
            var alteredCandy = new AlteredCandyInfo();

            //find how many null values the column has.
            foreach (var column in columnsWithMissingCandy)
            {
                var emptyItems = shapes.GetEmptyItemsOnColumn(column);
                foreach (var item in emptyItems)
                {
                    var go = GetRandomCandy();
                    var newCandy = Instantiate(go, SpawnPositions[column], Quaternion.identity,
                        shapesContainer);

                    newCandy.transform.localScale *= scaleMultiplayer;

                    newCandy.GetComponent<Shape>().Assign(go.GetComponent<Shape>().Type, item.Row, item.Column);

                    // MaxDistance is the drop from the spawn row, e.g. a new piece for row 2 on an
                    // 8-row board falls 8 - 2 = 6 cells.
                    if (Match3.Rows - item.Row > alteredCandy.MaxDistance)
                        alteredCandy.MaxDistance = Match3.Rows - item.Row;

                    shapes[item.Row, item.Column] = newCandy;
                    alteredCandy.AddCandy(newCandy);
                }
            }

            return alteredCandy;
        }

        private void MoveAndAnimate(IEnumerable<GameObject> movedGameObjects, int distance)
        {
            foreach (var item in movedGameObjects)
            {
                // Every piece uses the shared distance, so all pieces of one step move for the
                // same time, whatever their own drop.
                item.transform.positionTo(MoveAnimationMinDuration * distance,
                    BottomLeft + new Vector2(item.GetComponent<Shape>().Column * CandySize.x,
                        item.GetComponent<Shape>().Row * CandySize.y));
            }
        }

        private void RemoveFromScene(GameObject item)
        {
            // Shows an explosion at the piece before destroying it; the explosion removes itself
            // after ExplosionDuration.
            var explosion = GetRandomExplosion();
            var explosionObject = Instantiate(explosion, item.transform.position, Quaternion.identity, shapesContainer);
            explosionObject.transform.localScale *= scaleMultiplayer;
            explosionObject.AddComponent<SelfDestroyer>().Destroy(ExplosionDuration);

            Destroy(item);
        }

        private GameObject GetRandomCandy()
        {
            // Picks a random prefab from the current level's candy set.
            return CandyPrefabs.RandomItem();
        }

        private void InitializeVariables()
        {
            state = MatchesInfo.GameState.None;

            // E.g. maxRows 8 and 6 rows give a scale of about 1.33, so pieces grow as the row
            // count falls.
            scaleMultiplayer = maxRows / Match3.Rows;

            CandySize = candySize * scaleMultiplayer;

            // BottomLeft sits (maxRows - 1) unscaled cells left of bottomRight whatever
            // Match3.Rows is, and since Rows * CandySize.x equals maxRows * candySize.x the board
            // width stays the same.
            BottomLeft = bottomRight.transform.position + Vector3.left * candySize.x * (maxRows - 1);

            skippedStartFrames = 0;
            bougtSwaps = 0;
            currentSwap = 0;
            score = 0;
            score2 = 0;

            scoreToWin = Match3.ScoreToWin;
            score2ToWin = Match3.Score2ToWin;

            ShowScore();
            ShowScore2();
            ShowSwap();
            ShowMoney();

            // Passes the hint blink delay to Utilities, where the hint animation reads it.
            Utilities.opacityAnimationFrameDelay = OpacityAnimationFrameDelay;
        }

        private void IncreaseScore(int amount, int amount2)
        {
            // amount2 is the count of double pieces, added to the second score.
            score2 += amount2;
            score += amount;

            ShowScore();
            ShowScore2();
        }

        private void ShowScore()
        {
            ScoreText.text = score + " / " + scoreToWin;
        }

        private void ShowScore2()
        {
            // The second score text is shown only when the level has a second target.
            if (score2ToWin > 0)
            {
                score2Text.gameObject.SetActive(true);
                score2Text.text = score2 + " / " + score2ToWin;
            }
            else
            {
                score2Text.gameObject.SetActive(false);
            }
        }

        private void IncreaseSwap(int amount)
        {
            currentSwap += amount;
            ShowSwap();
        }

        private void ShowSwap()
        {
            // E.g. 3 swaps used with a base count of 20 and 5 bought shows "3/25".
            swapText.text = currentSwap + "/" + (Match3.SwapCount + bougtSwaps);
        }

        private void ShowMoney()
        {
            moneyText.text = MG_Controller.Money.ToString();
        }

        public override void UpdateTexts()
        {
            ShowMoney();
            ShowScore();
            ShowScore2();
            ShowSwap();
        }

        private GameObject GetRandomExplosion()
        {
            // Each of the four colours has an equal chance.
            var rand = UnityEngine.Random.value;
            Color c;

            if (rand < 0.25f)
            {
                c = Color.green;
            }

            else if (rand < 0.5f)
            {
                c = Color.yellow;
            }
            else if (rand < 0.75f)
            {
                c = Color.blue;
            }
            else
            {
                c = Color.red;
            }

            // Tints the shared prefab's first child, so every explosion created after this call
            // uses this colour.
            ExplosionPrefab.transform.GetChild(0).GetComponent<SpriteRenderer>().color = c;

            return ExplosionPrefab;
        }

        private GameObject GetBonusFromType(string type)
        {
            // Takes the part after the underscore, e.g. "shape_red" gives "red", and returns the
            // first bonus prefab whose type contains it.
            var bonusName = type.Split('_')[1].Trim();
            foreach (var bonusPrefab in BonusPrefabs)
            {
                var bonus = bonusPrefab.GetComponent<Shape>();
                if (bonus.Type.Contains(bonusName))
                {
                    return bonusPrefab;
                }
            }

            throw new Exception("Wrong type: " + type + " (" + bonusName + ")");
        }

        private void StartCheckForPotentialMatches()
        {
            // Stopping first means only one hint loop runs at a time.
            StopCheckForPotentialMatches();
            CheckPotentialMatchesCoroutine = CheckPotentialMatches();
            StartCoroutine(CheckPotentialMatchesCoroutine);
        }

        private void StopCheckForPotentialMatches()
        {
            if (AnimatePotentialMatchesCoroutine != null)
            {
                StopCoroutine(AnimatePotentialMatchesCoroutine);
            }

            if (CheckPotentialMatchesCoroutine != null)
            {
                StopCoroutine(CheckPotentialMatchesCoroutine);
            }

            // Pieces left half-faded by an interrupted hint animation are set back to full
            // opacity.
            ResetOpacityOnPotentialMatches();
        }

        private void ResetOpacityOnPotentialMatches()
        {
            if (potentialMatches != null)
            {
                foreach (var potentialMatchesGameobjects in potentialMatches)
                {
                    // The loop stops at the first null entry.
                    if (potentialMatchesGameobjects == null)
                        break;

                    var color = potentialMatchesGameobjects.GetComponent<Shape>().spriteRenderer.color;
                    color.a = 1f;
                    potentialMatchesGameobjects.GetComponent<Shape>().spriteRenderer.color = color;
                }
            }
        }

        private IEnumerable<GameObject> potentialMatches;

        private IEnumerator CheckPotentialMatches()
        {
            yield return new WaitForSecondsCustom(WaitBeforePotentialMatchesCheck);

            // A null result means no hint is shown.
            potentialMatches = Utilities.GetPotentialMatches(shapes);
            if (potentialMatches != null)
            {
                // Replays the hint animation on the same list every
                // WaitBeforePotentialMatchesCheck seconds until StopCheckForPotentialMatches stops
                // it.
                while (true)
                {
                    AnimatePotentialMatchesCoroutine = Utilities.AnimatePotentialMatches(potentialMatches);
                    StartCoroutine(AnimatePotentialMatchesCoroutine);
                    yield return new WaitForSecondsCustom(WaitBeforePotentialMatchesCheck);
                }
            }
        }

        /// <summary>
        /// Maps a level template token to a prefab: a token without an underscore matches a candy
        /// type, "name_B" matches a bonus prefab by name, and anything else throws.
        /// </summary>
        private GameObject GetSpecificCandyOrBonusForPremadeLevel(string info)
        {
            var templateInfo = info.Split('_');

            if (templateInfo.Count() == 1)
            {
                // Candy
                foreach (var candyPrefab in CandyPrefabs)
                {
                    if (candyPrefab.GetComponent<Shape>().Type.Contains(templateInfo[0].Trim()))
                        return candyPrefab;
                }
            }
            else if (templateInfo.Count() == 2 && templateInfo[1].Trim() == "B")
            {
                // Bonus
                foreach (var bonusPrefab in BonusPrefabs)
                {
                    if (bonusPrefab.name.Contains(templateInfo[0].Trim()))
                        return bonusPrefab;
                }
            }

            throw new Exception("Wrong type, check your premade level");
        }

        private void OnDestroy()
        {
            // Removes the object carrying a Go component when this controller is destroyed.
            var go = FindObjectOfType<Go>();
            if (go != null)
            {
                Destroy(go.gameObject);
            }
        }
    }
}
