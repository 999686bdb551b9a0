/*
 * Lazily created singleton that holds the loaded UserData. The first access to Inst builds a
 * persistent GameObject and loads the save, and the static shortcuts and properties then read and
 * write its inventory and game data in place. The save is written on quit and whenever the app
 * pauses, after an OfflineStart time is recorded. PVESelectedTurrets caches the PvE turret choice
 * for each type on top of the inventory's saved list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserDataManager : MonoBehaviour
{
    private const string kUserData = "UserData";
    
    public UserData data;
    private static UserDataManager inst;
    /// <summary>
    /// Both shortcuts go through Inst, so touching either one is enough to create the manager and
    /// load the save.
    /// </summary>
    public static UserInventory Inventory => Inst.data.inventory;
    public static UGameData GameData => Inst.data.gameData;
    public bool NotSave { get; set; }

    /// <summary>
    /// Starts with an empty handler, so invoking it works when there are no subscribers.
    /// </summary>
    public static Action<string> RenameEvent = a => { };

    public static UserDataManager Inst
    {
        get
        {
            if (inst == null)
            {
                // The GameObject is named after the save key, and SaveData.Load is given a new
                // UserData along with that key.
                inst = new GameObject(kUserData).AddComponent<UserDataManager>();
                // 加载数据
                inst.data = SaveData.Load(kUserData, new UserData());
                DontDestroyOnLoad(inst.gameObject);
            }
            return inst;
        }
    }

    private void OnApplicationQuit()
    {
        // Recorded before saving, so the stored data includes the moment the app was left.
        data.gameData.time["OfflineStart"] = DateTime.Now;
        SaveData.Save(kUserData, data);
    }

    private void OnApplicationPause(bool paused)
    {
        // Only the transition into pause saves; resuming does nothing here.
        if (paused) OnApplicationQuit();
    }

    #region 常量

    /// <summary>
    /// 玩家名
    /// </summary>
    public static string PlayerName
    {
        get
        {
            if (string.IsNullOrEmpty(GameData.global.playerName))
            {
                // Generated once and then stored: a fixed prefix followed by an eight-digit,
                // zero-padded number from 0 to 99999999, so 42 becomes 00000042.
                GameData.global.playerName = "典狱长" + UnityEngine.Random.Range(0, 100000000).ToString("D8");
            }
            return GameData.global.playerName;
        }
        set
        {
            // An unchanged name returns early, so isRenamed and RenameEvent only respond to real
            // changes.
            if (value.Equals(GameData.global.playerName)) return;
            GameData.global.playerName = value;
            GameData.global.isRenamed = true;
            RenameEvent?.Invoke(value);
        }
    }
    public static bool IsRenamed
    {
        get => GameData.global.isRenamed;
        set => GameData.global.isRenamed = value;
    }
    public static bool ShowDamage
    {
        get => GameData.global.showDamage;
        set => GameData.global.showDamage = value;
    }
    public static bool HighFps
    {
        get => GameData.global.highFps;
        set => GameData.global.highFps = value;
    }
    
    public static bool FirstTimeDoubleDamage
    {
        get => GameData.global.firstDamageX2;
        set => GameData.global.firstDamageX2 = value;
    }
    
    public static int DoubleDamageProcess
    {
        get => GameData.global.damageX2Process;
        set => GameData.global.damageX2Process = value;
    }
    
    public static int DoubleIncomeProcess
    {
        get => GameData.global.earningX2Process;
        set => GameData.global.earningX2Process = value;
    }
    
    public static int AdditionCnt
    {
        get => GameData.global.additionCnt;
        set => GameData.global.additionCnt = value;
    }
    
    public static int AdUnlockLocationCnt
    {
        get => GameData.global.adUnlockLocationCnt;
        set => GameData.global.adUnlockLocationCnt = value;
    }
    
    public static HeroType SelectedHero
    {
        get => GameData.global.selectedHero;
        set => GameData.global.selectedHero = value;
    }
    
    public static bool FirstAutoMerge
    {
        get => GameData.global.firstAutoMerge;
        set => GameData.global.firstAutoMerge = value;
    }
    
    public static bool FirstAutoBuy
    {
        get => GameData.global.firstAutoBuy;
        set => GameData.global.firstAutoBuy = value;
    }

    /// <summary>
    /// 英雄MP
    /// </summary>
    public static float HeroMp
    {
        get => GameData.global.heroMp;
        set => GameData.global.heroMp = value;
    }

    #endregion

    #region 

    /// <summary>
    /// 当前最高进度关卡
    /// </summary>
    public static int CurrentStage
    {
        get => GameData.stage.currentStage;
        set
        {
            // Clamps the value to at least 1 and raises BestStage to match: with a best of 3,
            // setting 5 stores 5 in both, while setting 0 stores 1 and leaves the best at 3.
            if (value < 1) value = 1;
            if (value > BestStage) BestStage = value;
            GameData.stage.currentStage = value;
        }
    }

    /// <summary>
    /// 最高关卡
    /// </summary>
    public static int BestStage
    {
        get => GameData.stage.bestStage;
        set => GameData.stage.bestStage = value;
    }


    public static int CurrentTechPage
    {
        get => GameData.techPage.currentTechPage;
        set => GameData.techPage.currentTechPage = value;
    }

    #endregion
    #region pve

    public static PVESelectedTurrets pveSelectedTurrets = new PVESelectedTurrets();

    #endregion
}


public class PVESelectedTurrets
{
    public static Action<TurretType> SelectTurretEvent = a => { };
    /// <summary>
    /// Cache of the selected turret id for each type; it is filled from the saved list on first
    /// read and kept in step by the setter.
    /// </summary>
    Dictionary<TurretType, string> _selectedIds = new Dictionary<TurretType, string>();

    public string this[TurretType type]
    {
        get
        {
            if (!_selectedIds.ContainsKey(type))
            {
                // The first read of a type pulls the saved id, creating a default saved entry if
                // there is none.
                _selectedIds.Add(type, TurretSelected(type).id);
            }
            return _selectedIds[type];
        }
        set
        {
            if (_selectedIds.ContainsKey(type))
            {
                // Setting the same id again changes nothing and fires no event.
                if (_selectedIds[type] == value) return;
            }

            if (!_selectedIds.ContainsKey(type))
            {
                _selectedIds.Add(type, value);
            }
            else
            {
                _selectedIds[type] = value;
            }

            // Writes through to the saved selection before notifying listeners, so handlers see
            // the new id in both places.
            TurretSelected(type).id = value;
            SelectTurretEvent(type);
        }
    }
    public UTurretSelected TurretSelected(TurretType type)
    {
        var selected = UserDataManager.Inventory.turret.pveSelectedTurrets.Find(x => x.type == type);
        if (selected == null)
        {
            selected = new UTurretSelected();
            selected.type = type;
            // The default choice is the first Common-rarity turret listed for the type; the new
            // entry is appended so later calls find it.
            selected.id = ItemManager.Instance.Turrets[type].Find(x=>x.rarity == TurretRarity.Common).id;
            UserDataManager.Inventory.turret.pveSelectedTurrets.Add(selected);
        }
        return selected;
    }
}
