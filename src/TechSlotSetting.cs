/*
 * Serializable setting for one slot: group, index and unlock stage. The unlocked flag lives in
 * save data, found or created on first access and then cached.
 */
using System;
using Sirenix.OdinInspector;

[Serializable]
public class TechSlotSetting
{
    public TechGroup group;

    public int index;

    [LabelText("解锁关卡")]
    public int unlockStage;

    [NonSerialized]
    private UTechSlotSettingData _data;

    public bool Unlocked
    {
        get
        {
            // Reaching the stage writes unlocked into save data, so the slot stays open even if
            // this check later fails.
            if (UserDataManager.BestStage >= unlockStage)
            {
                Data.unlocked = true;
                return true;
            }

            return Data.unlocked;
        }
        set
        {
            Data.unlocked = value;
        }
    }

    private UTechSlotSettingData Data
    {
        get
        {
            if (_data != null)
            {
                return _data;
            }

            _data = UserDataManager.GameData.techPage.settingDatas.Find(x => x.group == group && x.index == index);
            if (_data == null)
            {
                _data = new UTechSlotSettingData();
                _data.group = group;
                _data.index = index;
                // A missing entry is created and added to the save list, so later lookups find
                // this same object.
                UserDataManager.GameData.techPage.settingDatas.Add(_data);
            }
            return _data;
        }
    }
}
