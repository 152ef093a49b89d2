/*
 * When an enemy enters the trigger, reports it to the controller and vibrates the device. If an
 * explosion prefab is set, spawns it one unit back on z from the enemy and destroys it after one
 * second.
 */
using UnityEngine;

namespace MiniGames
{
    public class Tower : MonoBehaviour
    {
        public GameObject explosionPrefab;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            TdEnemy enemy = collision.GetComponent<TdEnemy>();

            if (enemy != null)
            {
                TowerDefenceController.Instance.EnemyReachedTower(enemy);
                Handheld.Vibrate();

                if (explosionPrefab != null)
                {
                    GameObject go = Instantiate(explosionPrefab);
                    go.transform.position = 
                        enemy.transform.position + Vector3.back;
                    Destroy(go, 1f);
                }
            }
        }
    }
}
