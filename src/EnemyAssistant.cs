/*
 * Scene singleton, set in Awake, that looks up a placed EnemyData component by id and returns the
 * first match or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyAssistant : MonoBehaviour
{
    public static EnemyAssistant share;
    public List<EnemyData> datas = new List<EnemyData>();

    private void Awake()
    {
        share = this;
    }

    public EnemyData GetEnemyData(string id)
    {
        return datas.Find(x => x.id == id);
    }
}
