/*
 * Resources-backed asset that holds the EnemyConfig list and is loaded lazily on first access to
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "EnemyManager", menuName = "AssetData/Enemy Manager")]
public class EnemyManager : ScriptableObject
{
    private static EnemyManager _inst;

    public static EnemyManager Instance
    {
        get
        {
            // If no asset is found under this Resources path, Instance returns null and the load
            // is tried again on the next access.
            if (_inst == null)
            {
                _inst = Resources.Load<EnemyManager>("DataAssets/EnemyManager");
            }
            return _inst;
        }
    }

    [ReadOnly, ListDrawerSettings(Expanded = true)]
    public List<EnemyConfig> enemies;

    public EnemyConfig GetEnemyData(string id)
    {
        // Returns the first config with a matching id, or null.
        return enemies.Find(x => x.id == id);
    }
}
