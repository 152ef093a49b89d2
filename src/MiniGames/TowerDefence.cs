/*
 * Sets the enemy count, spawn rate and move speed for a tower-defence round from the settings
 * asset, using one of three level tables.
 */
namespace MiniGames
{
    public class TowerDefence : AbstractMiniGameController
    {
        public int EnemiesCount { get; protected set; }
        public float SpawnRate { get; protected set; }
        public float MoveSpeed { get; protected set; }

        public TowerDefence() : base(GameType.towerDefence) { }

        public override void Init(MiniGamesSO settingsSO, MiniGameToLoad gameToLoad)
        {
            base.Init(settingsSO, gameToLoad);
            MiniGamesSO.LevelTD[] levels;

            // Mission games and endless levels at or past the maximum read the row at ClampedLevel
            // directly. Lower endless levels pass each row value with Level through EvaluateValue.
            if (gameToLoad.isMission)
            {
                levels = settingsSO.towerDefence.levels;
                EnemiesCount = levels[ClampedLevel].enemiesCount;
                SpawnRate = levels[ClampedLevel].spawnRate;
                MoveSpeed = levels[ClampedLevel].moveSpeed;
            }
            else if (Level >= settingsSO.towerDefence.GetMaxLevelEG())
            {
                levels = settingsSO.towerDefence.impossibleLevelsEG;
                EnemiesCount = levels[ClampedLevel].enemiesCount;
                SpawnRate = levels[ClampedLevel].spawnRate;
                MoveSpeed = levels[ClampedLevel].moveSpeed;
            }
            else
            {
                levels = settingsSO.towerDefence.levelsEG;
                // The evaluated enemy count is truncated to int, so 7.9 becomes 7.
                EnemiesCount = (int)settingsSO.towerDefence.EvaluateValue(levels[ClampedLevel].enemiesCount, Level);
                SpawnRate = settingsSO.towerDefence.EvaluateValue(levels[ClampedLevel].spawnRate, Level);
                MoveSpeed = settingsSO.towerDefence.EvaluateValue(levels[ClampedLevel].moveSpeed, Level);
            }
        }
    }
}
