/*
 * Holds the designer-edited item catalog for heroes, turrets, chests, consumables and tech, plus
 * hero skill data and the text that describes it. ItemManager is a ScriptableObject loaded from
 * Resources the first time Instance is read. It offers lookups by id or type and static shortcuts
 * to currency amounts. HeroItem and SelectedTurrets join this static config to per-player records
 * in UserDataManager.Inventory, creating a record the first time one is missing. The skill classes
 * turn per-level values into description text by filling the description's {n} placeholders with
 * each current value and, when it grows, the next-level increase in green.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Config for one hero plus accessors over its saved UHeroData. Level, amount and the skin-2 video
/// progress are read from and written to that saved record, not to this asset.
/// </summary>
public class HeroItem : GameItem
{
    [BoxGroup("General Settings/Expand", false)] [LabelText("英雄类型")]
    public HeroType type;

    [BoxGroup("General Settings/Expand", true)] [LabelText("展示图片")]
    public Sprite displaySprite;

    [BoxGroup("General Settings/Expand", true)] [LabelText("剪影")]
    public Sprite shadowSprite;

    [BoxGroup("General Settings/Expand", true)] [MinValue(1)] [LabelText("最高等级")]
    public int lvMax;

    [BoxGroup("General Settings/Expand", true)] [LabelText("皮肤2解锁广告次数")]
    public int skin2UnlockVT;
    
    [BoxGroup("General Settings/Expand", true)] [LabelText("皮肤2解锁广告CD")]
    public int skin2UnlockCd;
    
    [BoxGroup("General Settings/Expand", true)] [LabelText("皮肤2名称")]
    public string skin2Name;

    /// <summary>
    /// Cache for the saved record, kept out of serialization so the asset never stores player
    /// state. Once set, it is reused and keeps pointing at the record it first found.
    /// </summary>
    [NonSerialized] private UHeroData _data;

    public bool Unlocked
    {
        set => Data.unlocked = value;
        get => Data.unlocked;
    }

    public int Lv
    {
        // Setting any level also marks the hero unlocked, so leveling a locked hero unlocks it.
        // Refresh runs after both writes so it sees the final state.
        set
        {
            Data.lv = value;
            if (!Unlocked) Unlocked = true;
            Refresh();
        }
        get => Data.lv;
    }

    public override int Amount
    {
        set
        {
            Data.amount = value;
            Refresh();
        }
        get => Data.amount;
    }

    public int SkinIdx => Skin2Unlock ? 1 : 0;

    public int Skin2VideoTimes
    {
        // Each recorded video also restarts the free cooldown by stamping the current time, which
        // FreeLeftTime measures from.
        set
        {
            Data.vts = value;
            LastDateTime = DateTime.Now;
        }
        get => Data.vts;
    }

    public DateTime LastDateTime
    {
        set => Data.lastVideoTime = value;
        get
        {
            // A default DateTime means no video has been recorded yet. Back-dating by
            // skin2UnlockCd makes the cooldown already expired, so FreeLeftTime is 0 at once.
            // Example: with cd 300 the stamp becomes now minus 300s, giving 300 - 300 = 0.
            if (Data.lastVideoTime == new DateTime()) Data.lastVideoTime = DateTime.Now.AddSeconds(-skin2UnlockCd);
            return Data.lastVideoTime;
        }
    }

    public int FreeLeftTime
    {
        get
        {
            // Seconds left on the cooldown, clamped at 0. Example: cd 300, last video 120s ago
            // gives 300 - 120 = 180; at 400s ago, -100 clamps to 0.
            var elapsed = DateTime.Now - LastDateTime;
            var left = skin2UnlockCd - (int)elapsed.TotalSeconds;
            return left < 0 ? 0 : left;
        }
    }

    /// <summary>
    /// Both upgrade costs are looked up at the current level, so they give the price of going from
    /// Lv to Lv + 1.
    /// </summary>
    public int UpgradeUnits => unitsCost.GetValue(Lv);
    public int UpgradeCards => cardsCost.GetValue(Lv);

    /// <summary>
    /// A level at or past lvMax counts as max, so CanUpgrade is false there.
    /// </summary>
    public bool IsMax => Lv >= lvMax;
    /// <summary>
    /// Needs the shared HeroFragments currency for the units cost and this hero's own Amount
    /// (cards) for the cards cost.
    /// </summary>
    public bool CanUpgrade => !IsMax && ItemManager.HeroFragments >= UpgradeUnits && Amount >= UpgradeCards;

    /// <summary>
    /// With skin2UnlockVT at 0, skin 2 counts as unlocked before any video, and SkinIdx is 1.
    /// </summary>
    public bool Skin2Unlock => Skin2VideoTimes >= skin2UnlockVT;

    public UHeroData Data
    {
        get
        {
            // On first access, looks up the saved record by id. If there is none, a fresh one
            // starting at defaultAmount is appended to the inventory's hero list, so every hero
            // has exactly this one record afterwards.
            if (_data == null)
            {
                _data = (UHeroData)UserDataManager.Inventory.hero.GetData(id);
                if (_data == null)
                {
                    _data = new UHeroData
                    {
                        id = id,
                        amount = defaultAmount
                    };
                    UserDataManager.Inventory.hero.datas.Add(_data);
                }
            }

            return _data;
        }
    }

    [TabGroup("Tabs", "技能")] [TabGroup("Tabs/技能/TabGroup", "主动")] [HideLabel]
    public ActiveSkill activeSkill = new ActiveSkill();

    [TabGroup("Tabs/技能/TabGroup", "被动")] [HideLabel]
    public PassiveSkill passiveSkill = new PassiveSkill();

    [TabGroup("Tabs", "消耗")] [TabGroup("Tabs/消耗/TabGroup", "元素")] [HideLabel]
    public GameIntValue unitsCost = new GameIntValue();

    [TabGroup("Tabs/消耗/TabGroup", "卡片")] [HideLabel]
    public GameIntValue cardsCost = new GameIntValue();

    public HeroItem()
    {
        itemType = ItemType.Hero;
    }
}

/// <summary>
/// One effect step of an active skill. ShowIf only hides fields in the inspector; which fields are
/// used at runtime depends on scope and type.
/// </summary>
[Serializable]
public class HeroSkillClips
{
    [LabelText("攻击目标")] public HeroSkillClipsEnemyScope scope;

    [LabelText("随机数量")] [InlineProperty] [ShowIf("@this.scope==HeroSkillClipsEnemyScope.Random")]
    public GameIntValue randomNum;

    [LabelText("类型")] public HeroSkillClipsType type;

    /// <summary>
    /// Shown for both direct and sustained damage, since both need to know how the value is read.
    /// </summary>
    [LabelText("伤害值类型")] [ShowIf("@this.type==HeroSkillClipsType.Damage||this.type==HeroSkillClipsType.SusDamage")]
    public HeroDamageValueType damageValueType;

    [LabelText("伤害值")] [InlineProperty] [ShowIf("@this.type==HeroSkillClipsType.Damage")]
    public GameFloatValue damageValue;

    [LabelText("持续伤害")] [ShowIf("@this.type==HeroSkillClipsType.SusDamage")]
    public SustainedDamage susDamage;

    [LabelText("冰冻时间")] [InlineProperty] [ShowIf("@this.type==HeroSkillClipsType.Frozen")]
    public GameFloatValue frozenDuration;
}

/// <summary>
/// One property modifier inside a buff. The constructor takes the type so an entry can be made with
/// its property already set.
/// </summary>
[Serializable]
public class SkillBuffValue
{
    public SkillBuffValue(TurretPropertyType type)
    {
        this.type = type;
    }

    [LabelText("类型")] public TurretPropertyType type;
    [LabelText("值")] [InlineProperty] public GameFloatValue value;
}

/// <summary>
/// A buff with a start condition and an end condition. cd and shootCntStart apply to the CD and
/// ShootCnt start methods, and duration and shootCntEnd to the Duration and ShootCnt end methods.
/// </summary>
[Serializable]
public class HeroSkillBuff
{
    [LabelText("范围")] public TurretType scope;
    [LabelText("buff开始条件")] public HeroBuffStartMethod startMethod;
    [LabelText("buff结束条件")] public HeroBuffEndMethod endMethod;

    [InlineProperty] [ShowIf("@this.startMethod==HeroBuffStartMethod.CD")]
    public GameFloatValue cd;

    [LabelText("持续时间")] [InlineProperty] [ShowIf("@this.endMethod==HeroBuffEndMethod.Duration")]
    public GameFloatValue duration;

    [LabelText("触发buff攻击次数")] [ShowIf("@this.startMethod==HeroBuffStartMethod.ShootCnt")]
    public GameIntValue shootCntStart;

    [LabelText("结束buff攻击次数")] [ShowIf("@this.endMethod==HeroBuffEndMethod.ShootCnt")]
    public GameIntValue shootCntEnd;

    /// <summary>
    /// Odin draws an add dropdown through a member named CustomAddStatsButton, and IsUniqueList
    /// keeps the same entry from being added twice.
    /// </summary>
    [ValueDropdown("CustomAddStatsButton", IsUniqueList = true, DrawDropdownForListElements = false,
        DropdownTitle = "Modify Properties")]
    [LabelText("Buff列表")]
    public List<SkillBuffValue> buffs = new List<SkillBuffValue>();
}

/// <summary>
/// Shared display data for a skill. description is a format string whose {n} slots the subclasses
/// fill.
/// </summary>
[Serializable]
public class HeroSkill
{
    [LabelText("技能名称")] [LabelWidth(58)] public string skillName;

    [HorizontalGroup("Split", 55, LabelWidth = 67)] [HideLabel] [PreviewField(55)]
    public Sprite icon;

    [HorizontalGroup("Split")] [HideLabel] [TextArea(3, 3)]
    public string description;
}

[Serializable]
public class ActiveSkill : HeroSkill
{
    [LabelText("技能片段")] public List<HeroSkillClips> clipsList = new List<HeroSkillClips>();
    [LabelText("Buff")] public List<HeroSkillBuff> buffs = new List<HeroSkillBuff>();

    /// <summary>
    /// Fills the description's {n} slots in a fixed order. For each clip: random target count, then
    /// damage percent, then frozen seconds. Then, for each buff group, every buff percent followed
    /// by the group's duration. The description must reference only indices up to the number of
    /// values pushed, or string.Format throws.
    /// </summary>
    public string GetSkillDescription(int lv)
    {
        string desc = description;
        var pList = new List<string>();
        foreach (var clip in clipsList)
        {
            if (clip.scope == HeroSkillClipsEnemyScope.Random)
            {
                int curRandomNum = clip.randomNum.GetValue(lv);
                string numString = curRandomNum.ToString();
                int nextRandomNum = clip.randomNum.GetValue(lv + 1);
                // The green suffix appears only when the next level is higher. Example: 3 targets
                // now and 4 next shows "3<color=#00ff00>(+1)</color>".
                if (curRandomNum < nextRandomNum)
                {
                    numString += string.Format("<color=#00ff00>(+{0:0.##})</color>", nextRandomNum - curRandomNum);
                }
                pList.Add(numString);
            }

            if (clip.type == HeroSkillClipsType.Damage)
            {
                float curSkillDamageVal = clip.damageValue.GetValue(lv);
                // Damage is stored as a fraction and shown as a percent. Example: 0.5 now and 0.6
                // next gives "50%" plus "(+10%)" in green.
                string curDamageVal = string.Format("{0:0.##}%", curSkillDamageVal * 100);
                float nextSkillDamageVal = clip.damageValue.GetValue(lv + 1);
                if (nextSkillDamageVal > curSkillDamageVal)
                {
                    curDamageVal += string.Format("<color=#00ff00>(+{0:0.##}%)</color>",
                        (nextSkillDamageVal - curSkillDamageVal) * 100);
                }

                pList.Add(curDamageVal);
            }

            if (clip.type == HeroSkillClipsType.Frozen)
            {
                float curClipsFdVal = clip.frozenDuration.GetValue(lv);
                // The current frozen time is printed unrounded, while the increase is rounded to
                // two decimals.
                string valStr = string.Format("{0}", curClipsFdVal);
                float nextClipsFdVal = clip.frozenDuration.GetValue(lv + 1);
                if (nextClipsFdVal > curClipsFdVal)
                {
                    float delta = (nextClipsFdVal - curClipsFdVal);
                    valStr += string.Format("<color=#00ff00>(+{0:0.##})</color>", delta);
                }

                pList.Add(valStr);
            }
        }

        foreach (var buffGroup in buffs)
        {
            foreach (var buff in buffGroup.buffs)
            {
                float curBuffVal = buff.value.GetValue(lv);
                string buffValStr = string.Format("{0:0.##}%", curBuffVal * 100);
                float nextBuffVal = buff.value.GetValue(lv + 1);
                if (nextBuffVal > curBuffVal)
                {
                    buffValStr += string.Format("<color=#00ff00>(+{0:0.##}%)</color>",
                        (nextBuffVal - curBuffVal) * 100);
                }

                pList.Add(buffValStr);
            }

            // The duration is pushed for every buff group whatever its endMethod, so each group
            // always uses one slot after its buffs.
            float dur = buffGroup.duration.GetValue(lv);
            string durStr = dur.ToString();
            float nextDur = buffGroup.duration.GetValue(lv + 1);
            if (nextDur > dur)
            {
                durStr += string.Format("<color=#00ff00>(+{0:0.##})</color>", nextDur - dur);
            }

            pList.Add(durStr);
        }

        // With no values pushed, the description is returned untouched, so any braces in it stay
        // literal.
        if (pList.Count > 0)
        {
            desc = string.Format(desc, pList.ToArray());
        }

        return desc;
    }
}

[Serializable]
public class PassiveSkill : HeroSkill
{
    [LabelText("技能列表")] public List<HeroSkillBuff> skills = new List<HeroSkillBuff>();

    /// <summary>
    /// Placeholder order must match the order values are pushed here: per skill entry, buff
    /// percentages then duration (CD/Continued), then start shot count, end shot count, then
    /// FinalDamageFactor values for shot-count skills. Reordering skills or buffs in the inspector
    /// shifts every {n} in the description.
    /// </summary>
    public string GetSkillDescription(int lv)
    {
        // Placeholder order must match the order values are pushed here: per skill entry, buff
        // percentages then duration (CD/Continued), then start shot count, end shot count, then
        // FinalDamageFactor values for shot-count skills. Reordering skills or buffs in the
        // inspector shifts every {n} in the description.
        string desc = description;
        var pList = new List<string>();
        foreach (var skill in skills)
        {
            // Only timed or always-on buffs list their percentages here. Shot-count buffs show
            // only their FinalDamageFactor, further down.
            if (skill.startMethod == HeroBuffStartMethod.CD || skill.startMethod == HeroBuffStartMethod.Continued)
            {
                foreach (var buff in skill.buffs)
                {
                    float curBuffVal = buff.value.GetValue(lv);
                    string buffValStr = string.Format("{0:0.##}%", curBuffVal * 100);
                    float nextBuffVal = buff.value.GetValue(lv + 1);
                    if (nextBuffVal > curBuffVal)
                    {
                        buffValStr += string.Format("<color=#00ff00>(+{0:0.##}%)</color>",
                            (nextBuffVal - curBuffVal) * 100);
                    }

                    pList.Add(buffValStr);
                }

                if (skill.endMethod == HeroBuffEndMethod.Duration)
                {
                    float dur = skill.duration.GetValue(lv);
                    string durStr = dur.ToString();
                    float nextDur = skill.duration.GetValue(lv + 1);
                    if (nextDur > dur)
                    {
                        durStr += string.Format("<color=#00ff00>(+{0:0.##})</color>", nextDur - dur);
                    }

                    pList.Add(durStr);
                }
            }

            if (skill.startMethod == HeroBuffStartMethod.ShootCnt)
            {
                int cnt = skill.shootCntStart.GetValue(lv);
                string cntStr = cnt.ToString();
                int nextCnt = skill.shootCntStart.GetValue(lv + 1);
                // Fewer shots needed to trigger is the improvement, so the change shows only when
                // the next count is lower but still positive. The delta is negative and needs no
                // sign added. Example: 10 now, 8 next shows "10(-2)".
                if (nextCnt > 0 && nextCnt < cnt)
                {
                    cntStr += string.Format("<color=#00ff00>({0:0.##})</color>", nextCnt - cnt);
                }

                pList.Add(cntStr);
            }

            if (skill.endMethod == HeroBuffEndMethod.ShootCnt)
            {
                int cnt = skill.shootCntEnd.GetValue(lv);
                string cntStr = cnt.ToString();
                int nextCnt = skill.shootCntEnd.GetValue(lv + 1);
                // A later end (more shots) counts as the improvement here, so a rise shows as
                // "+n".
                if (nextCnt > cnt)
                {
                    cntStr += string.Format("<color=#00ff00>(+{0:0.##})</color>", nextCnt - cnt);
                }

                pList.Add(cntStr);
            }

            if (skill.startMethod == HeroBuffStartMethod.ShootCnt)
            {
                foreach (var buff in skill.buffs)
                {
                    if (buff.type == TurretPropertyType.FinalDamageFactor)
                    {
                        float curVal = buff.value.GetValue(lv);
                        // FinalDamageFactor is shown as a raw factor, not a percent, unlike the
                        // buff percentages above.
                        string valStr = string.Format("{0}", curVal);
                        float nextVal = buff.value.GetValue(lv + 1);
                        if (nextVal > curVal)
                        {
                            valStr += string.Format("<color=#00ff00>(+{0:0.##})</color>", nextVal - curVal);
                        }

                        pList.Add(valStr);
                    }
                }
            }
        }

        if (pList.Count > 0)
        {
            desc = string.Format(desc, pList.ToArray());
        }

        return desc;
    }

    /// <summary>
    /// Returns the first skill entry that starts on a cooldown, or null if none does.
    /// </summary>
    public HeroSkillBuff GetCdSkill()
    {
        return skills.Find(x => x.startMethod == HeroBuffStartMethod.CD);
    }
}

/// <summary>
/// Damage over time: value is applied every interval for duration, each read per level.
/// </summary>
[Serializable]
public class SustainedDamage //持续伤害
{
    [LabelText("值")] [InlineProperty] public GameFloatValue value = new GameFloatValue();
    [LabelText("持续时间")] [InlineProperty] public GameFloatValue duration = new GameFloatValue();
    [LabelText("时间间隔")] [InlineProperty] public GameFloatValue interval = new GameFloatValue();
}


/// <summary>
/// Odin's GlobalConfig marks this as a single asset holding all item config. Instance loads it from
/// Resources on first use.
/// </summary>
[GlobalConfig("Tower Defense/Resources/DataAssets", UseAsset = true)]
public class ItemManager : SerializedScriptableObject
{
    private static ItemManager _inst;

    public static ItemManager Instance
    {
        get
        {
            if (_inst == null)
            {
                // Resources.Load returns null when no asset is at that path, so later reads retry
                // the load instead of caching a result.
                _inst = Resources.Load<ItemManager>("DataAssets/ItemManager");
             
            }

            return _inst;
        }
    }


    /// <summary>
    /// Flat list searched by GetItem. The typed dictionaries below hold the same kind of items
    /// grouped for direct access.
    /// </summary>
    [ReadOnly] public List<GameItem> items;


    [TabGroup("Consumables")] [HideLabel] public Dictionary<ConsumableItemType, ConsumableItem> Consumables = new Dictionary<ConsumableItemType, ConsumableItem>();

    [TabGroup("Tools")] public Dictionary<ToolItemType, ToolItem> Tools = new Dictionary<ToolItemType, ToolItem>();

    [TabGroup("Chests")] public Dictionary<ChestType, ChestItem> Chests = new Dictionary<ChestType, ChestItem>();

    [TabGroup("Turrets")] public Dictionary<TurretType, List<TurretItem>> Turrets = new Dictionary<TurretType, List<TurretItem>>();

    [TabGroup("Heroes")] public List<HeroItem> Heroes = new List<HeroItem>();

    [TabGroup("Tech")] public Dictionary<TechGroup, List<TechItem>> Techs = new Dictionary<TechGroup, List<TechItem>>();


    public void Init()
    {
    }

    /// <summary>
    /// Shared by every caller through the static field, so the turret choice cache is one per
    /// process, not one per ItemManager.
    /// </summary>
    public static SelectedTurrets selectedTurrets = new SelectedTurrets();

    /// <summary>
    /// These shortcuts index Consumables directly, so a missing entry throws KeyNotFoundException
    /// instead of returning a default. Writes go to the item's Amount setter.
    /// </summary>
    public static int Gems
    {
        set => Instance.Consumables[ConsumableItemType.Gem].Amount = value;
        get => Instance.Consumables[ConsumableItemType.Gem].Amount;
    }

    public static int Units
    {
        set => Instance.Consumables[ConsumableItemType.Unit].Amount = value;
        get => Instance.Consumables[ConsumableItemType.Unit].Amount;
    }

    public static int Coins
    {
        set => Instance.Consumables[ConsumableItemType.Coin].Amount = value;
        get => Instance.Consumables[ConsumableItemType.Coin].Amount;
    }

    public static int TechFragments
    {
        set => Instance.Consumables[ConsumableItemType.TechFragment].Amount = value;
        get => Instance.Consumables[ConsumableItemType.TechFragment].Amount;
    }

    public static int HeroFragments
    {
        set => Instance.Consumables[ConsumableItemType.HeroFragment].Amount = value;
        get => Instance.Consumables[ConsumableItemType.HeroFragment].Amount;
    }

    public static ToolItem Builder => Instance.Tools[ToolItemType.Builder];
    public static ToolItem Location => Instance.Tools[ToolItemType.Location];

    public static ConsumableItem GemItem => Instance.Consumables[ConsumableItemType.Gem];
    public static ConsumableItem UnitItem => Instance.Consumables[ConsumableItemType.Unit];
    public static ConsumableItem CoinItem => Instance.Consumables[ConsumableItemType.Coin];
    public static ConsumableItem TechFragmentsItem => Instance.Consumables[ConsumableItemType.TechFragment];
    public static ConsumableItem HeroFragmentsItem => Instance.Consumables[ConsumableItemType.HeroFragment];

    /// <summary>
    /// Searches each turret type's list in turn and returns the first match. If nothing matches,
    /// the last Find result, null, is returned.
    /// </summary>
    public TurretItem GetTurretItem(string id)
    {
        TurretItem turret = null;
        foreach (var item in Turrets)
        {
            turret = item.Value.Find(x => x.id == id);
            if (turret) return turret;
        }

        return turret;
    }

    /// <summary>
    /// Throws if the type has no list. Returns null when that type has no turret of the rarity.
    /// </summary>
    public TurretItem GetTurretItem(TurretType type, TurretRarity rarity)
    {
        return Turrets[type].Find(x => x.rarity == rarity);
    }

    /// <summary>
    /// Adds at most one turret per type, the first of the rarity in that type's list, so the result
    /// has one entry per type that has it.
    /// </summary>
    public List<TurretItem> GetTurretsWithRarity(TurretRarity rarity)
    {
        var list = new List<TurretItem>();

        foreach (var item in Turrets)
        {
            var turret = item.Value.Find(x => x.rarity == rarity);
            if (turret) list.Add(turret);
        }

        return list;
    }

    public TurretItem GetRandomTurret(TurretRarity rarity)
    {
        return Utils.GetRandom(GetTurretsWithRarity(rarity));
    }

    public TurretType GetRandomSelectedTurretType()
    {
        return GetRandomSelectedTurretItem().type;
    }

    public TurretItem GetRandomSelectedTurretItem()
    {
        var selectedList = new List<TurretItem>();

        // Casts 1 to 4 to TurretType, so only those four enum values are considered. The currently
        // selected turret of each is kept only if unlocked.
        for (int i = 1; i < 5; i++)
        {
            var item = selectedTurrets[(TurretType)i];
            if (item.Unlocked)
                selectedList.Add(item);
        }

        return Utils.GetRandom(selectedList);
    }


    public GameItem GetItem(string id)
    {
        // Reads Instance.items rather than this asset's own list, so the result comes from the
        // loaded singleton even when called on another instance.
        foreach (var item in Instance.items)
        {
            if (item.id == id) return item;
        }

        return null;
    }

    public TechItem GetTechItem(TechGroup group, string id)
    {
        foreach (var item in Techs[group])
        {
            if (item.id == id) return item;
        }

        return null;
    }

    public TechItem GetTechItem(string id)
    {
        foreach (var item in Techs)
        {
            foreach (var tech in item.Value)
            {
                if (id == tech.id) return tech;
            }
        }

        return null;
    }


    /// <summary>
    /// Compares ids across the chest dictionary's values; null when no chest has that id.
    /// </summary>
    public ChestItem GetChestItem(string id)
    {
        foreach (var item in Chests)
        {
            if (item.Value.id == id) return item.Value;
        }

        return null;
    }

    /// <summary>
    /// The PVE chest is looked up by a fixed id in the flat item list, not in Chests, which is why
    /// the return type is GameItem.
    /// </summary>
    public GameItem GetChestItem(ChestType chestType)
    {
        if (chestType == ChestType.PVE) return GetItem("id_chest_pve");
        return Chests[chestType];
    }

    public HeroItem GetHeroItem(HeroType heroType)
    {
        return Heroes.Find(x => x.type == heroType);
    }

    public HeroItem GetHeroItem(string id)
    {
        return Heroes.Find(x => x.id == id);
    }


    /// <summary>
    /// Writes through the item's Amount setter before showing the reward dialog with the added
    /// count, not the new total.
    /// </summary>
    public void AddItem(GameItem item, int num)
    {
        item.Amount += num;
        DialogManager.Inst.ShowGetItemDialog(item, num);
    }
}

/// <summary>
/// Tracks which turret of each type is equipped. Ids are cached per type in _selectedIds and backed
/// by UTurretSelected records in the saved inventory.
/// </summary>
public class SelectedTurrets
{
    public TurretItem this[TurretType turretType]
    {
        get
        {
            // On first access for a type, the id comes from the saved selection, which
            // TurretSelected creates if needed, and is cached. Later reads use the cache only.
            if (!_selectedIds.ContainsKey(turretType))
            {
                _selectedIds.Add(turretType, TurretSelected(turretType).id);
            }

            return ItemManager.Instance.Turrets[turretType].Find(x => x.id == _selectedIds[turretType]);
        }
        set
        {
            // Selecting the already selected turret returns early, so no event fires and nothing
            // is written.
            if (_selectedIds.ContainsKey(turretType) && _selectedIds[turretType] == value.id)
            {
                return;
            }

            if (!_selectedIds.ContainsKey(turretType))
            {
                _selectedIds.Add(turretType, value.id);
            }
            else
            {
                _selectedIds[turretType] = value.id;
            }
            // Updates both the cache and the saved record before raising the event, so handlers
            // read the new selection.
            TurretSelected(turretType).id = value.id;

            SelectTurretEvent.Invoke(turretType);
        }
    }

    public UTurretSelected TurretSelected(TurretType turretType)
    {
        // When the inventory has no selection for this type, one is added that defaults to the
        // type's Common-rarity turret.
        var selected = UserDataManager.Inventory.turret.selectedTurrets.Find(x => x.type == turretType);
        if (selected == null)
        {
            selected = new UTurretSelected()
            {
                type = turretType,
                id = ItemManager.Instance.Turrets[turretType].Find(x => x.rarity == TurretRarity.Common).id,
            };
            UserDataManager.Inventory.turret.selectedTurrets.Add(selected);
        }

        return selected;
    }

    /// <summary>
    /// Starts as an empty handler so Invoke needs no null check when nothing has subscribed.
    /// </summary>
    public static Action<TurretType> SelectTurretEvent = (a) => { };

    private Dictionary<TurretType, string> _selectedIds = new Dictionary<TurretType, string>();
}

public class ConsumableContainer
{
    public List<ConsumableItem> items = new List<ConsumableItem>();

    /// <summary>
    /// Returns the first item of the type, or null if none; unlike ItemManager's dictionaries it
    /// does not throw.
    /// </summary>
    public ConsumableItem this[ConsumableItemType type] => items.Find(x => x.type == type);
}

/// <summary>
/// Config for a PVE chest; its rewards are set in contentSetting.
/// </summary>
public class PveChestItem : GameItem
{
    [BoxGroup("General Settings/Expand", false)] [LabelText("宝箱类型")]
    public ChestType type;

    [BoxGroup("宝箱内容设置", true)] [HideLabel] public PveChestContent contentSetting = new PveChestContent();


    public PveChestItem()
    {
        itemType = ItemType.Chest;
    }
}

/// <summary>
/// Reward pools for a PVE chest. Odin's add dropdowns use the named Custom members, and
/// ExcludeExistingValuesInList hides options already added.
/// </summary>
[Serializable]
public class PveChestContent
{
    [TabGroup("Content", "消耗品")] [ListDrawerSettings(Expanded = true)]
    [ValueDropdown(
        "CustomAdd",
        IsUniqueList = true,
        DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true)]
    public List<PveChestConsumable> consumables = new List<PveChestConsumable>();

    [TabGroup("Content", "炮塔")] [ListDrawerSettings(Expanded = true)]
    [ValueDropdown(
        "CustomAdd1",
        IsUniqueList = true,
        DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true)]
    public List<PveChestTurret> turrets = new List<PveChestTurret>();

    [TabGroup("Content", "英雄")] [ListDrawerSettings(Expanded = true)]
    [ValueDropdown(
        "CustomAdd2",
        IsUniqueList = true,
        DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true)]
    public List<PveChestHero> heroes = new List<PveChestHero>();
}


/// <summary>
/// One league's roll for a consumable: a probability and a min/max amount, both kept as
/// StringValue.
/// </summary>
[Serializable]
public class PveChestConsumableLimit
{
    [HorizontalGroup] [LabelText("段位")] [LabelWidth(54)]
    public PVELeague league;

    [HorizontalGroup] [HideLabel] [SuffixLabel("概率", true)]
    public float prob;

    [LabelText("下限")] [LabelWidth(54)] [InlineProperty]
    public StringValue valueMin;

    [LabelText("上限")] [LabelWidth(54)] [InlineProperty]
    public StringValue valueMax;
}

/// <summary>
/// A consumable reward with per-league settings in limits.
/// </summary>
[Serializable]
public class PveChestConsumable
{
    [HorizontalGroup] [HideLabel] public ConsumableItemType type;

    [LabelText("段位配置")]
    [ValueDropdown("CustomAdd",
        IsUniqueList = true,
        DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true)]
    public List<PveChestConsumableLimit> limits;
}


/// <summary>
/// A turret reward by rarity, with its probability and a kind count.
/// </summary>
[Serializable]
public class PveChestTurretLimit
{
    [HorizontalGroup] [HideLabel] public TurretRarity rarity;

    [HorizontalGroup] [HideLabel] public StringValue prob;

    [HorizontalGroup] [HideLabel] [SuffixLabel("种类", true)]
    public int kind;
}
