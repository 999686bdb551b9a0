/*
 * Asset that holds a default UserData. Inst loads it from Resources on first access and caches it,
 * and gives null when the asset is absent.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UserDefaultData", menuName = "AssetData/User Default Data")]
public class UserDefaultData : ScriptableObject
{
    private static UserDefaultData inst;

    public UserData data;

    public static UserDefaultData Inst
    {
        get
        {
            if (inst == null)
            {
                inst = Resources.Load<UserDefaultData>("DataAssets/UserDefaultData");
            }

            return inst;
        }
    }
}
