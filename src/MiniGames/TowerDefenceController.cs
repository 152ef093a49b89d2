/*
 * Spawning starts only from the start window's button, because Start passes SpawnEnemies to the
 * windows manager as its start action. Enemies alternate sides and are paced in Timer's time.
 * PullEnemy hides an enemy and queues it for reuse. Either ending sets IsGameEnded, which stops
 * the spawn loop and blocks a second ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
	/// <summary>
	/// The tower-defence scene: sends the level's enemies from both sides at its rate and speed,
	/// reusing the pulled ones. The game is won once every enemy has been pulled, and lost when
	/// one reaches the tower.
	/// </summary>
	public class TowerDefenceController : AbstractGameController
	{
		public TdEnemy[] enemyPrefabs;
		public Transform leftSpawn;
		public Transform rightSpawn;
		public Sprite tappedGroundSprite;
		public Sprite tappedFlyingSprite;

		private TowerDefence towerDefence;
		private readonly List<TdEnemy> pulledEnemies = new List<TdEnemy>();
		/// <summary>
		/// Each instance's sprite as it came from its prefab. It is put back when the instance is
		/// reused, so a sprite changed meanwhile does not carry over.
		/// </summary>
		private readonly Dictionary<TdEnemy, Sprite> sprites = new Dictionary<TdEnemy, Sprite>();
		private int spawned;
		private int pulled;

		private static TowerDefenceController instance;

		public static TowerDefenceController Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<TowerDefenceController>();
				return instance;
			}
		}

		public override void Awake()
		{
			base.Awake();
			instance = this;
			towerDefence = MG_Controller.GetController<TowerDefence>();
			Timer.Init(towerDefence);
			IsGameEnded = false;
		}

		private void Start()
		{
			windowsManager.Init(this, towerDefence, () => StartCoroutine(SpawnEnemies()));
			windowsManager.ShowStartMessage(0);
		}

		private void OnApplicationFocus(bool focus)
		{
			towerDefence.Focus = focus;
		}

		private IEnumerator SpawnEnemies()
		{
			while (spawned < towerDefence.EnemiesCount && !IsGameEnded)
			{
				// Even counts go left and odd counts go right: spawns 0, 2 and 4 come from
				// leftSpawn, and 1 and 3 from rightSpawn.
				bool isLeft = spawned % 2 == 0;
				TdEnemy enemy;
				if (pulledEnemies.Count > 0)
				{
					enemy = pulledEnemies[0];
					pulledEnemies.RemoveAt(0);
					enemy.spriteRenderer.sprite = sprites[enemy];
				}
				else
				{
					enemy = Instantiate(enemyPrefabs.RandomItem());
					sprites[enemy] = enemy.spriteRenderer.sprite;
				}
				enemy.gameObject.SetActive(true);
				enemy.transform.position = (isLeft ? leftSpawn : rightSpawn).position;
				enemy.Init(isLeft, towerDefence.MoveSpeed);
				spawned++;
				// With SpawnRate 0.5 the wait is 2 seconds of Timer time, and a rate of 0 gives an
				// infinite wait.
				yield return new WaitForSecondsCustom(1f / towerDefence.SpawnRate);
			}
		}

		public Sprite GetTappedSprite(bool onGround)
		{
			return onGround ? tappedGroundSprite : tappedFlyingSprite;
		}

		public void PullEnemy(TdEnemy enemy)
		{
			enemy.gameObject.SetActive(false);
			pulledEnemies.Add(enemy);
			pulled++;
			// The >= check and the IsGameEnded guard let only the first pull that reaches
			// EnemiesCount start DelayedWin, so the win window opens after winDelay.
			if (pulled >= towerDefence.EnemiesCount && !IsGameEnded)
			{
				IsGameEnded = true;
				StartCoroutine(windowsManager.DelayedWin());
			}
		}

		public void EnemyReachedTower(TdEnemy enemy)
		{
			if (!IsGameEnded)
				windowsManager.EndGame(false, false);
		}
	}
}
