/*
 * Asset holding a list of id/name pairs, loaded lazily from Resources at DataAssets/NameLibrary
 * and cached; if the asset is absent, each access returns null and tries the load again.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NameLibrary", menuName = "AssetData/Name Library")]
public class NameLibrary : ScriptableObject
{
    private static NameLibrary inst;
    public static NameLibrary Inst {
        get {
            if (inst == null)
            {
                inst = Resources.Load<NameLibrary>("DataAssets/NameLibrary");
            }
            return inst;
        }
    }

    public List<PlayerName> dataArray;
}

[System.Serializable]
public class PlayerName
{
    public string id;
    public string name;
}
