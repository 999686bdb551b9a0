/*
 * Rolls and grants the contents of reward chests. OpenChest and OpenPveChest call the matching
 * Calculate method and then add each rolled count to the item's inventory. The Calculate methods
 * read chest settings from ItemManager and draw consumables, tools, turret cards, heroes and
 * technology by cumulative probability walks, returning a list of ChestContentDetail entries.
 * Locked turrets that get rolled are queued in _newTurrets. CheckUnlockNewTurret later runs a
 * coroutine that shows one unlock panel per queued id, advancing each time NextNewTurret is
 * called, and clears the queue at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

public class ChestManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke last; other classes reach the manager through this
    /// field.
    /// </summary>
    public static ChestManager inst;
    /// <summary>
    /// Ids of turrets that were still locked when rolled. CalculateChestContent and
    /// AddTurretContentToList fill it, and DoUnlockNewTurretRoutine drains and clears it. Calling a
    /// Calculate method without opening the chest still queues ids here.
    /// </summary>
    private List<string> _newTurrets = new List<string>(); // 新解锁的炮塔图鉴

    /// <summary>
    /// The routine resets this to 0 and NextNewTurret increments it; the display loop reads it to
    /// pick the next id.
    /// </summary>
    private int _showNewTurretIndex; // 显示的新建筑索引
    /// <summary>
    /// Kept so a repeated CheckUnlockNewTurret can stop the running display before starting a new
    /// one.
    /// </summary>
    private Coroutine _coroutine;

    private void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Rolls contents for chestType, adds them to inventory at once, and returns the same list so
    /// the caller can show what was given. An id that GetItem does not resolve is not granted, but
    /// it stays in the returned list.
    /// </summary>
    public List<ChestContentDetail> OpenChest(ChestType chestType)
    {
        List<ChestContentDetail> details = CalculateChestContent(chestType);
        foreach (var detail in details)
        {
            GameItem item = ItemManager.Instance.GetItem(detail.itemId);
            if (item)
            {
                // Technology items keep a separate count per level, so the grant goes to the slot
                // at detail.lv instead of the plain Amount.
                if (item.itemType == ItemType.Technology)
                {
                    (item as TechItem)[detail.lv] += detail.count;
                }
                else
                {
                    item.Amount += detail.count;
                }
            }
        }

        return details;
    }

    /// <summary>
    /// PVE counterpart that adds every count to Amount and never reads lv, since
    /// CalculatePveChestContent only produces consumable, turret and hero entries.
    /// </summary>
    public List<ChestContentDetail> OpenPveChest(int stage)
    {
        List<ChestContentDetail> details = CalculatePveChestContent(stage);
        foreach (var detail in details)
        {
            GameItem item = ItemManager.Instance.GetItem(detail.itemId);
            if (item)
            {
                item.Amount += detail.count;
            }
        }

        return details;
    }

    /// <summary>
    /// Builds contents in a fixed order: consumables, tools, turret cards sorted by rarity, heroes,
    /// then technology. It only rolls and never changes inventory, but locked turrets it rolls are
    /// still queued in _newTurrets.
    /// </summary>
    public List<ChestContentDetail> CalculateChestContent(ChestType chestType)
    {
        int stage = UserDataManager.BestStage;

        ChestContent content = ItemManager.Instance.Chests[chestType].contentSetting;

        List<ChestContentDetail> details = new List<ChestContentDetail>();

        // 道具
        foreach (ChestConsumableContent consumable in content.consumables)
        {
            // Integer Random.Range excludes its upper bound, so the +1 makes Max inclusive. For
            // example, Min 0 and Max 3 gives 0 to 3, and a roll of 0 drops the entry before the
            // chance roll is made.
            int count = UnityEngine.Random.Range(consumable.Min, consumable.Max + 1);
            // prob is a 0..1 chance checked against an inclusive float roll, so a prob of 1 always
            // passes.
            if (count > 0 && UnityEngine.Random.Range(0f, 1f) <= consumable.prob)
            {
                details.Add(new ChestContentDetail()
                {
                    itemId = ItemManager.Instance.Consumables[consumable.type].id,
                    count = count
                });
            }
        }

        // 工具
        foreach (ChestToolContent tool in content.tools)
        {
            // Location tools are skipped once ItemManager.Location reports IsMax, so no more
            // locations are offered after the cap.
            if (tool.type == ToolItemType.Location && ItemManager.Location.IsMax)
            {
                continue;
            }

            int count = UnityEngine.Random.Range(tool.Min, tool.Max + 1);
            if (count > 0 && UnityEngine.Random.Range(0f, 1f) <= tool.prob)
            {
                details.Add(new ChestContentDetail()
                {
                    itemId = ItemManager.Instance.Tools[tool.type].id,
                    count = count
                });
            }
        }

        // 炮塔
        List<ChestContentDetail> turretDetails = new List<ChestContentDetail>();
        // Sum of fixed turret cards. The random loop below draws only CardAmount minus this sum.
        // For example, CardAmount 10 with fixed cards totalling 4 gives 6 draws, and fixed cards
        // at or above CardAmount give none.
        int totalAmount = 0;
        if (content.turretConfig.FixedTurrets != null)
        {
            // 固定卡牌
            foreach (var fixedTurret in content.turretConfig.FixedTurrets)
            {
                TurretItem fixedTurretItem = ItemManager.Instance.GetTurretItem(fixedTurret.type, fixedTurret.rarity);
                int count = UnityEngine.Random.Range(fixedTurret.valueMin, fixedTurret.valueMax + 1);

                turretDetails.Add(new ChestContentDetail()
                {
                    itemId = fixedTurretItem.id,
                    count = count
                });
                // A locked fixed turret is queued for the unlock panel once, even if several
                // chests or entries contain it.
                if (!fixedTurretItem.Unlocked && !_newTurrets.Contains(fixedTurretItem.id))
                {
                    _newTurrets.Add(fixedTurretItem.id);
                }

                totalAmount += count;
            }
        }

        // 普通卡牌
        for (int i = 0; i < content.turretConfig.CardAmount - totalAmount; i++)
        {
            // Each draw picks a rarity from the stage bracket's probabilities. A null result (no
            // bracket for the stage, or a roll past the summed probabilities) loses that card.
            ChestTurretProb prob = GetTurretFromChest(chestType);
            if (prob != null)
            {
                // kindMax caps how many distinct turrets of this rarity the list may hold; once it
                // is reached, further cards of that rarity stack onto existing entries.
                AddTurretContentToList(prob.rarity, prob.kindMax, turretDetails);
            }
        }

        // Orders turret entries by ascending rarity enum value. List.Sort is not stable, so the
        // order within one rarity is not kept.
        turretDetails.Sort((x, y) => { return (int)ItemManager.Instance.GetTurretItem(x.itemId).rarity - (int)ItemManager.Instance.GetTurretItem(y.itemId).rarity; });
        details.AddRange(turretDetails);

        // 英雄
        // 英雄数值不可改变，直接使用英雄ID作为Key记录
        List<ChestContentDetail> heroDetails = new List<ChestContentDetail>();
        // Sum of fixed heroes. It is subtracted from the AmountLimit amount so that random heroes
        // only top up to that limit.
        int totalHero = 0;
        if (content.heroConfig.FixedHeroes != null)
        {
            // 固定英雄
            foreach (var hero in content.heroConfig.FixedHeroes)
            {
                HeroItem heroItem = ItemManager.Instance.GetHeroItem(hero.type);
                // amount is a RandomInt: either its fixed value or an inclusive random draw
                // between min and max.
                int count = hero.amount.GetValue();
                heroDetails.Add(new ChestContentDetail()
                {
                    itemId = heroItem.id,
                    count = count
                });
                totalHero += count;
            }
        }

        // One roll against heroConfig.Prob gates all random heroes; a Prob of 0 or less skips
        // them.
        if (content.heroConfig.Prob > 0 && UnityEngine.Random.Range(0f, 1f) <= content.heroConfig.Prob)
        {
            // 概率添加英雄
            if (content.heroConfig.AmountLimit != null)
            {
                // limit counts fixed heroes too. For example, a limit of 5 with 2 fixed heroes
                // gives 3 draws, and a limit at or below the fixed sum gives none.
                int limit = content.heroConfig.AmountLimit.amount.GetValue();
                // Both lists are snapshots taken before drawing, so rolling a locked hero does not
                // move it into heroGot for later draws.
                List<HeroItem> heroGot = ItemManager.Instance.Heroes.Where(x => x.Unlocked).ToList();
                List<HeroItem> heroLocked = ItemManager.Instance.Heroes.Where(x => !x.Unlocked).ToList();
                for (int i = 0; i < limit - totalHero; i++)
                {
                    // kind is drawn again on every pass because it is a RandomInt. Fixed heroes
                    // count toward it, since they are already in heroDetails. When it is positive,
                    // the list is never empty at the stacking branch, because Count is at least 1
                    // there.
                    int kind = content.heroConfig.AmountLimit.kind.GetValue();
                    if (kind > 0 && heroDetails.Count >= kind)
                    {
                        Utils.GetRandom(heroDetails).count += 1;
                        continue;
                    }

                    HeroItem hero = Utils.GetRandom(heroGot);

                    // 增加新英雄概率
                    if (heroLocked.Count > 0)
                    {
                        var probs = content.heroConfig.newHeroProbs;
                        // The chance for a new hero is picked by index probs.Count minus the
                        // locked count. For example, 5 entries with 3 locked heroes uses probs[2].
                        // When more heroes are locked than there are entries, the index is
                        // negative and there is no chance to get a locked hero.
                        var probIndex = probs.Count - heroLocked.Count;
                        if (probIndex >= 0)
                        {
                            var newHeroProb = probs[probIndex];
                            if (UnityEngine.Random.Range(0f, 1f) <= newHeroProb)
                            {
                                hero = Utils.GetRandom(heroLocked);
                            }
                        }
                    }
                    if (hero != null)
                    {
                        // Repeat draws of one hero merge into a single entry by id.
                        var detail = heroDetails.Find(x => x.itemId == hero.id);
                        if (detail == null)
                        {
                            heroDetails.Add(new ChestContentDetail()
                            {
                                itemId = hero.id,
                                count = 1
                            });
                        }
                        else
                        {
                            detail.count++;
                        }
                    }
                }
            }
        }

        details.AddRange(heroDetails);

        // 科技
        List<ChestContentDetail> techDetails = new List<ChestContentDetail>();
        // Plays the same role as totalHero, for the AmountLimit of the technology section.
        int totalTech = 0;
        if (content.techConfig.FixedTechs != null)
        {
            foreach (var item in content.techConfig.FixedTechs)
            {
                int count = item.amount.GetValue();

                // A fixed tech entry carries a rolled level in lv, which OpenChest uses to index
                // the TechItem.
                techDetails.Add(new ChestContentDetail() { itemId = item.item.id, count = count, lv = item.lv.GetValue() });
                totalTech += count;
            }
        }

        if (content.techConfig.Prob > 0 && UnityEngine.Random.Range(0f, 1f) <= content.techConfig.Prob)
        {
            if (content.techConfig.AmountLimit != null)
            {
                int limit = content.techConfig.AmountLimit.amount.GetValue();
                for (int i = 0; i < limit - totalTech; i++)
                {
                    // Same kind cap as for heroes: once the distinct tech entries reach kind, a
                    // draw adds to a random existing entry.
                    int kind = content.techConfig.AmountLimit.kind.GetValue();
                    if (kind > 0 && techDetails.Count >= kind)
                    {
                        Utils.GetRandom(techDetails).count += 1;
                        continue;
                    }

                    // Defaults used when GroupLimit or LvLimit is absent or the roll matches no
                    // bucket.
                    TechGroup group = TechGroup.Group_1;
                    int lv = 1;

                    if (content.techConfig.GroupLimit != null)
                    {
                        // 权重集合
                        float roll = UnityEngine.Random.Range(0f, 1f);
                        // Cumulative walk: each prob string is evaluated for the best stage, and a
                        // bucket matches when the roll lies in (min, min + p]. For example, with
                        // probs 0.7 and 0.3 and a roll of 0.8, the first bucket (0, 0.7] misses,
                        // min becomes 0.7, and the second bucket (0.7, 1.0] matches. Entries that
                        // fail TryParse are skipped without moving min.
                        float min = 0f;
                        foreach (var groupProb in content.techConfig.GroupLimit.probs)
                        {
                            float probVal;    
                            // GetValue formats BestStage into the expression before computing it
                            // (see StringValue.GetValue).
                            if (float.TryParse(groupProb.prob.GetValue(UserDataManager.BestStage), out probVal))
                            {
                                if (roll > min && roll <= min + probVal)
                                {
                                    group = groupProb.group;
                                    break;
                                }
                                min += probVal;
                            }
                        }
                    }

                    if (content.techConfig.LvLimit != null)
                    {
                        // 权重集合
                        float roll = UnityEngine.Random.Range(0f, 1f);
                        // The same cumulative walk, choosing the level instead of the group.
                        float min = 0f;
                        foreach (var lvProb in content.techConfig.LvLimit.probs)
                        {
                            float probVal;    
                            if (float.TryParse(lvProb.prob.GetValue(UserDataManager.BestStage), out probVal))
                            {
                                if (roll > min && roll <= min + probVal)
                                {
                                    lv = lvProb.lv;
                                    break;
                                }
                                min += probVal;
                            }
                        }
                    }

                    // Entries merge only when both id and level match, so one tech rolled at two
                    // levels gives two entries.
                    var tech = Utils.GetRandom(ItemManager.Instance.Techs[group]);
                    var detail = techDetails.Find(x => x.itemId == tech.id && x.lv == lv);
                    if (detail != null)
                    {
                       detail.count++;
                    }
                    else
                    {
                        techDetails.Add(new ChestContentDetail(){itemId=tech.id, count=1, lv=lv});
                    }
                }
            }
        }

        details.AddRange(techDetails);

        return details;
    }

    /// <summary>
    /// Rolls one extra card without granting it. It picks a category by weight over
    /// additionContent, then falls back when that category is not yet available: hero becomes unit
    /// before heroStage, and fragment becomes turret when tech is unavailable. If nothing resolves,
    /// the returned detail has a null itemId and count 0.
    /// </summary>
    public ChestContentDetail GetAdditionCard(ChestType chestType)
    {
        int stage = UserDataManager.BestStage;

        ChestContentDetail detail = new ChestContentDetail();

        ChestContent content = ItemManager.Instance.Chests[chestType].contentSetting;
        float total = 0f;
        foreach (var w in content.additionContent)
        {
            total += w.weight;
        }
        // The roll spans the summed weights, so weights need not add to 1; each weight's share of
        // the total is its chance.
        var roll = UnityEngine.Random.Range(0f, total);
        var min = 0f;

        // Also stays 0 when the roll matches no bucket, so that case falls to the unit branch.
        int result = 0; // 0 - unit, 1 - gem, 2 - fragment, 3 - turret, 4 - hero
        foreach (var w in content.additionContent)
        {
            if (roll > min && roll <= min + w.weight)
            {
                result = w.itemType;
                break;
            }
            min += w.weight;
        }

        // required type is unlocked
        if (result == 4)
        {
            // The category checks below are separate ifs, not else-ifs, so resetting result to 0
            // here lets the unit branch handle it.
            if (GameConfig.Instance.heroStage <= UserDataManager.BestStage)
            {
                var heroes = ItemManager.Instance.Heroes.Where(x => x.Unlocked).ToList();
                HeroItem hero = Utils.GetRandom(heroes);
                if (hero != null)
                {
                    detail.itemId = hero.id;
                    detail.count = 1;
                }
            }
            else
            {
                result = 0;
            }
        }

        if (result == 0)
        {
            var consumable = content.consumables.Find(x => x.type == ConsumableItemType.Unit);
            if (consumable != null)
            {
                detail.itemId = ItemManager.Instance.Consumables[ConsumableItemType.Unit].id;
                // Integer division gives a third of a normal unit roll, truncated: a roll of 8
                // gives 2, and any roll below 3 gives 0.
                detail.count = UnityEngine.Random.Range(consumable.Min, consumable.Max + 1) / 3;
            }
        }

        if (result == 1)
        {
            var consumable = content.consumables.Find(x => x.type == ConsumableItemType.Gem);
            if (consumable != null)
            {
                detail.itemId = ItemManager.Instance.Consumables[ConsumableItemType.Gem].id;
                // Half of a normal gem roll, truncated; for example, a roll of 5 gives 2.
                detail.count = UnityEngine.Random.Range(consumable.Min, consumable.Max + 1) / 2;
            }
        }

        if (result == 2)
        {
            var consumable = content.consumables.Find(x => x.type == ConsumableItemType.TechFragment);
            // Needs fragment content, a live TechManager and techStage reached. Otherwise result
            // becomes 3 and the turret branch just below handles it.
            if (consumable != null && TechManager.inst && GameConfig.Instance.techStage <= UserDataManager.BestStage)
            {
                detail.itemId = ItemManager.Instance.Consumables[ConsumableItemType.TechFragment].id;
                detail.count = UnityEngine.Random.Range(consumable.Min, consumable.Max + 1) / 2;
            }
            else
            {
                result = 3;
            }
        }

        if (result == 3) // turret
        {
            ChestTurretProb prob = GetTurretFromChest(chestType);
            if (prob != null)
            {
                // Only the rarity from GetTurretFromChest is used here. Unlike regular chest
                // contents, this turret is not queued in _newTurrets.
                TurretItem turret = ItemManager.Instance.GetRandomTurret(prob.rarity);
                detail.itemId = turret.id;
                detail.count = 1;
            }
        }

        return detail;
    }

    /// <summary>
    /// Finds the first probLimits entry whose inclusive stageFrom..stageTo range contains
    /// BestStage, then walks rarityProbs cumulatively with each prob evaluated for that stage. It
    /// returns null when no range fits or the roll matches nothing. float.Parse throws on a
    /// non-numeric result, where the tech walk uses TryParse.
    /// </summary>
    private ChestTurretProb GetTurretFromChest(ChestType chestType)
    {
        ChestTurretProb prob = null;

        int stage = UserDataManager.BestStage;
        var limits = ItemManager.Instance.Chests[chestType].contentSetting.turretConfig.probLimits;
        TurretProbLimit limit = limits.Find(x => stage >= x.stageFrom && stage <= x.stageTo);
        if (limit != null)
        {
            float roll = UnityEngine.Random.Range(0f, 1f);
            float min = 0f;
            foreach (var p in limit.rarityProbs)
            {
                float probVal = float.Parse(p.prob.GetValue(stage));
                if (roll > min && roll <= min + probVal)
                {
                    prob = p;
                    break;
                }
                min += probVal;
            }
        }

        return prob;
    }

    /// <summary>
    /// Contents depend on the player's current PVE league and on the stage argument. Each section
    /// looks up the entry for that league and skips the section when there is none.
    /// </summary>
    public List<ChestContentDetail> CalculatePveChestContent(int stage)
    {
        PveChestContent content = (ItemManager.Instance.GetChestItem(ChestType.PVE) as PveChestItem).contentSetting;

        List<ChestContentDetail> details = new List<ChestContentDetail>();

        PVELeague league = UserDataManager.GameData.pveData.rank.playerLeague;
        // 道具
        foreach (var item in content.consumables)
        {
            PveChestConsumableLimit limit = item.limits.Find(x => x.league == league);
            if (limit != null)
            {
                // The chance is rolled first; the count is drawn only after it passes.
                if (limit.prob >= UnityEngine.Random.Range(0f, 1f))
                {
                    // min and max are stage expressions rounded up, so 2.1 becomes 3; the +1 below
                    // makes max inclusive.
                    int min = Mathf.CeilToInt(float.Parse(limit.valueMin.GetValue(stage)));
                    int max = Mathf.CeilToInt(float.Parse(limit.valueMax.GetValue(stage)));
                    int count = UnityEngine.Random.Range(min, max + 1);
                    if (count > 0)
                    {
                        details.Add(new ChestContentDetail()
                        {
                            itemId = ItemManager.Instance.Consumables[item.type].id,
                            count = count
                        });
                    }
                }
            }
        }

        // 炮塔
        PveChestTurret turret = content.turrets.Find(x => x.league == league);
        if (turret != null)
        {
            List<ChestContentDetail> turretDetails = new List<ChestContentDetail>();
            // turret.count draws, each a cumulative walk over this league's limits; a draw that
            // matches no limit gives no card.
            for (int i = 0; i < turret.count; i++)
            {
                PveChestTurretLimit chosenLimit = null;
                float roll = UnityEngine.Random.Range(0f, 1f);
                float min = 0f;
                foreach (var limit in turret.limits)
                {
                    float prob = float.Parse(limit.prob.GetValue(stage));
                    if (roll > min && roll <= min + prob)
                    {
                        chosenLimit = limit;
                        break;
                    }
                    min += prob;
                }

                if (chosenLimit != null)
                {
                    // kind caps distinct turrets per rarity, as kindMax does for regular chests.
                    AddTurretContentToList(chosenLimit.rarity, chosenLimit.kind, turretDetails);
                }
            }

            turretDetails.Sort((x, y) => { return (int)ItemManager.Instance.GetTurretItem(x.itemId).rarity - (int)ItemManager.Instance.GetTurretItem(y.itemId).rarity; });
            details.AddRange(turretDetails);
        }

        // 英雄
        PveChestHero hero = content.heroes.Find(x => x.league == league);
        if (hero != null)
        {
            if (UnityEngine.Random.Range(0f, 1f) <= hero.prob)
            {
                List<ChestContentDetail> heroDetails = new List<ChestContentDetail>();
                // The amount expression is rounded up. hero.kind caps distinct heroes, and later
                // draws stack onto random existing entries.
                int amount = Mathf.CeilToInt(float.Parse(hero.amount.GetValue(stage)));
                int limit = hero.kind;

                var heroGot = ItemManager.Instance.Heroes.Where(x => x.Unlocked).ToList();
                var heroLocked = ItemManager.Instance.Heroes.Where(x => !x.Unlocked).ToList();

                for (int i = 0; i < amount; i++)
                {
                    if (limit > 0 && heroDetails.Count >= limit)
                    {
                        // 达到随机上限
                        Utils.GetRandom(heroDetails).count += 1;
                        continue;
                    }

                    HeroItem heroItem = Utils.GetRandom(heroGot);
                    // 增加新英雄概率
                    if (heroLocked.Count > 0)
                    {
                        var probs = hero.probList;
                        // Same indexing as newHeroProbs: probList.Count minus the number of locked
                        // heroes.
                        var probIndex = probs.Count - heroLocked.Count;
                        if (probIndex >= 0)
                        {
                            var newHeroProb = probs[probIndex];
                            if (UnityEngine.Random.Range(0f, 1f) <= newHeroProb)
                            {
                                heroItem = Utils.GetRandom(heroLocked);
                            }
                        }
                    }
                    if (heroItem != null)
                    {
                        var detail = heroDetails.Find(x => x.itemId == heroItem.id);
                        if (detail == null)
                        {
                            heroDetails.Add(new ChestContentDetail()
                            {
                                itemId = heroItem.id,
                                count = 1
                            });
                        }
                        else
                        {
                            detail.count++;
                        }
                    }
                }

                details.AddRange(heroDetails);
            }
        }

        return details;
    }

    /// <summary>
    /// Weighted pick of a rarity over turretsWeights, using the same (min, min + weight] walk. It
    /// falls back to Common when no bucket matches.
    /// </summary>
    private TurretRarity GetTurretRarity(ChestTurretContent content)
    {

        float total = 0f;
        foreach (var w in content.turretsWeights)
        {
            total += w.weights;
        }

        var roll = UnityEngine.Random.Range(0f, total);
        var min = 0f;

        foreach (var w in content.turretsWeights)
        {
            if (roll > min && roll <= min + w.weights)
            {
                return w.type;
            }
            min += w.weights;
        }

        return TurretRarity.Common;
    }

    /// <summary>
    /// Adds one random turret of the rarity, or increments the entry it already has. A newly added
    /// locked turret is queued for the unlock panel.
    /// </summary>
    private void AddTurretContentToList(TurretRarity rarity, List<ChestContentDetail> list)
    {
        TurretItem turret = ItemManager.Instance.GetRandomTurret(rarity);
        var detail = list.Find(x => x.itemId == turret.id);
        if (detail == null)
        {
            detail = new ChestContentDetail(){itemId = turret.id, count = 1};
            list.Add(detail);
            if (!turret.Unlocked)
            {
                _newTurrets.Add(turret.id);
            }
        }
        else
        {
            detail.count++;
        }
    }

    // 控制不同炮塔数量
    private void AddTurretContentToList(TurretRarity rarity, int kindMax, List<ChestContentDetail> list)
    {
        // The same-rarity entries already in the list. Once they reach kindMax, an existing one is
        // reused; for example, with kindMax 2 and two rare entries, a third rare card adds to one
        // of those two.
        List<ChestContentDetail> sameRarityDetails = list.Where(x => ItemManager.Instance.GetTurretItem(x.itemId).rarity == rarity).ToList();
        string turretId = "";
        if (sameRarityDetails.Count >= kindMax)
        {
            turretId = Utils.GetRandom(sameRarityDetails).itemId;
        }
        else
        {
            TurretItem turret = ItemManager.Instance.GetRandomTurret(rarity);
            turretId = turret.id;
        }

        // An empty id adds nothing to the list or the queue.
        if (string.IsNullOrEmpty(turretId))
        {
            return;
        }

        var detail = list.Find(x => x.itemId == turretId);
        if (detail == null)
        {
            detail = new ChestContentDetail(){itemId = turretId, count = 1};
            list.Add(detail);
            // Queues a locked turret only once, even across several chests.
            if (!ItemManager.Instance.GetTurretItem(turretId).Unlocked && !_newTurrets.Contains(turretId))
            {
                _newTurrets.Add(turretId);
            }
        }
        else
        {
            detail.count++;
        }
    }

    /// <summary>
    /// Collects ids of entries whose turret has the given rarity, skipping ids that GetTurretItem
    /// does not resolve.
    /// </summary>
    private List<string> GetTurretIds(TurretRarity rarity, List<ChestContentDetail> list)
    {
        List<string> ids = new List<string>();
        foreach (var d in list)
        {
            TurretItem item = ItemManager.Instance.GetTurretItem(d.itemId);
            if (item != null)
            {
                if (item.rarity == rarity)
                {
                    ids.Add(d.itemId);
                }
            }
        }

        return ids;
    }

    // 检查是否出现新建筑图鉴，在主界面调用
    public void CheckUnlockNewTurret()
    {
        // In PVE mode nothing is shown, but the queue keeps its ids for a later call outside PVE.
        if (GameManager.mode == GameMode.PVE)
        {
            return;
        }

        // A restart shows the queue again from the first id, because the new routine resets the
        // index.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        _coroutine = StartCoroutine(DoUnlockNewTurretRoutine());
    }

    // 循环展示建筑图鉴
    public IEnumerator DoUnlockNewTurretRoutine()
    {
        _showNewTurretIndex = 0;
        if (_newTurrets.Count > 0)
        {
            yield return new WaitForSeconds(0.1f);
            // The loop variable is set from _showNewTurretIndex instead of i++, so callers of
            // NextNewTurret drive the progress.
            for (int i = _showNewTurretIndex; i < _newTurrets.Count; i = _showNewTurretIndex)
            {
                DialogManager.Inst.ShowUnlockNewTurretPanel(_newTurrets[i]);
                // i does not change during the wait, so the wait ends as soon as NextNewTurret
                // moves the index away from it.
                yield return new WaitUntil(() => (i != _showNewTurretIndex));
            }
            _newTurrets.Clear();
        }

        yield return 0;
    }

    // 显示下一个建筑图鉴
    public void NextNewTurret()
    {
        // Moves the display routine to the next queued turret; calling it while no routine is
        // running only changes the index, which the next routine resets to 0.
        _showNewTurretIndex++;
    }
}

/// <summary>
/// One rolled line: item id, quantity, and a level that only technology entries set (0 otherwise).
/// It is a class, so entries returned by Find can be changed in place, which the count merging
/// relies on.
/// </summary>
public class ChestContentDetail{
    public string itemId;
    public int count;
    public int lv;
}
