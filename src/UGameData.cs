/*
 * Root of the saved game state, grouping every section; the field initializers give a newly
 * constructed instance a non-null object for each section.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class UGameData
{
    public UGlobalData global = new UGlobalData();
    public UGuide guide = new UGuide();
    public URank rank = new URank();
    public UStage stage = new UStage();
    public UShop shop = new UShop();
    public UReward reward = new UReward();
    public UTask task = new UTask();
    public UTimeData time = new UTimeData();
    public UTechPage techPage = new UTechPage();
    public UPveData pveData = new UPveData();
}
