/*
 * Saved leaderboard rows, a flag that marks the player's own row, and two refresh timestamps.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class URankData
{
    public string name;
    public float stage;
    public bool isMine;
}

[Serializable]
public class URank
{
    public List<URankData> datas;
    public DateTime latestUpdateTime;
    public DateTime latestInsertAiTime;
}
