using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The persistent game data: one root holding the managers the game reads through their static
/// instance (sound, time, runes, heroes, guides, rewards, chests, shop, sign-in, tasks, both
/// leaderboards and the account defaults), each with the settings it reads at start-up.
/// </summary>
public class GameDataBuilder : PrefabBuilder
{
    public override string Name => "Data/Game Data";

    public override GameObject Build()
    {
        var root = new GameObject("Game Data");

        SoundManager sound = root.AddComponent<SoundManager>();
        sound.sounds = new Dictionary<string, AudioClip>
        {
            { "BGM", new AudioClip("BGM", 120f) },
            { "BGM_PVE", new AudioClip("BGM_PVE", 120f) }
        };
        sound.musicSource = new GameObject("musicSource").AddComponent<AudioSource>();
        sound.musicSource.transform.SetParent(root.transform, false);
        sound.musicSource.loop = true;
        sound.soundSource = new GameObject("soundSource").AddComponent<AudioSource>();
        sound.soundSource.transform.SetParent(root.transform, false);

        root.AddComponent<TimeManager>();

        TechManager tech = root.AddComponent<TechManager>();
        tech.pageSettings = new List<TechPageSetting>
        {
            new TechPageSetting { index = 0 },
            new TechPageSetting { index = 1, locked = true, unlockGems = 200 },
            new TechPageSetting { index = 2, locked = true, unlockGems = 500 }
        };
        // Two rune slots a group: the first opens with the runes, the second later (or early, for gems).
        foreach (TechGroup group in Enum.GetValues(typeof(TechGroup)))
        {
            tech.slotSettings.Add(new TechSlotSetting { group = group, index = 0, unlockStage = 80 });
            tech.slotSettings.Add(new TechSlotSetting { group = group, index = 1, unlockStage = 100 });
        }
        foreach (TechGroup group in Enum.GetValues(typeof(TechGroup)))
        {
            var icons = new Dictionary<int, Sprite>();
            for (int lv = 1; lv <= 5; lv++)
            {
                icons[lv] = new Sprite { name = group + "_" + lv };
            }
            tech.techLvIcons[group] = icons;
        }

        root.AddComponent<HeroManager>();

        // The first stages' guides (buy and merge, merge again, move to the new slot) start at their
        // stage; the others start on their event (a failure, a full board, the hero skill) or are
        // only looked up by type (they start at no stage), and a plain mask.
        GuideManager guide = root.AddComponent<GuideManager>();
        guide.guides = new List<GuideData>
        {
            new GuideData { guideId = 1, type = GuideType.DamageX2, guideTexts = new List<string> { "点击双倍攻击", "观看视频，攻击翻倍", "双倍收益也可以领取" } },
            new GuideData { guideId = 2, type = GuideType.Tech },
            new GuideData { guideId = 3, type = GuideType.Hero },
            new GuideData { guideId = 4, type = GuideType.PVE },
            new GuideData
            {
                guideId = 5, targetLevel = 1, type = GuideType.Merge1, guideTexts = new List<string>
                {
                    "点击购买一个炮塔", "再购买一个炮塔", "继续购买炮塔", "再买一个炮塔",
                    "拖动两个相同的炮塔进行合成", "继续合成相同的炮塔", "合成更高等级的炮塔", "把炮塔拖到战斗位上"
                }
            },
            new GuideData
            {
                guideId = 6, targetLevel = 2, type = GuideType.Merge2, guideTexts = new List<string>
                {
                    "购买炮塔", "继续购买炮塔", "继续购买炮塔", "再买一个炮塔",
                    "合成相同的炮塔", "继续合成", "继续合成", "把3级炮塔拖到战斗位上", "继续合成"
                }
            },
            new GuideData { guideId = 7, targetLevel = 3, type = GuideType.DragToNew, guideTexts = new List<string> { "购买一个炮塔", "把炮塔拖到新的战斗位上" } },
            new GuideData { guideId = 8, type = GuideType.RecycleTurret, guideTexts = new List<string> { "没有位置了，把炮塔拖到回收站回收" } },
            new GuideData { guideId = 9, type = GuideType.HeroSkill, guideTexts = new List<string> { "点击释放英雄技能" } }
        };
        GameObject templates = ViewKit.Ui(root.transform, "templates");
        templates.SetActive(false);
        GuideMask mask = ViewKit.Add<GuideMask>(templates.transform, "GuideMask");
        mask.gameObject.AddComponent<UnityEngine.UI.Image>();
        ViewKit.Fill(mask);
        mask.guideText.transform.SetParent(mask.guideDialog, false);
        mask.finger.SetParent(mask.touchTip, false);
        guide.maskPrefab = mask.gameObject;

        root.AddComponent<RewardManager>();
        root.AddComponent<ChestManager>();

        ShopManager shop = root.AddComponent<ShopManager>();
        var storeDatas = new GameObject("storeDatas");
        storeDatas.transform.SetParent(root.transform, false);
        StoreItemData freeGems = new GameObject("store_gems_1").AddComponent<StoreItemData>();
        freeGems.transform.SetParent(storeDatas.transform, false);
        freeGems.type = StoreItemType.Gem;
        freeGems.id = "store_gems_1";
        freeGems.displayName = "钻石";
        freeGems.amount = 10;
        freeGems.freeTimesPerDay = 1;
        shop.storeDatas[StoreItemType.Gem] = new List<StoreItemData> { freeGems };
        // Units: one pack free (the first) or by ad, three a day, one for gems; rune fragments for gems.
        shop.storeDatas[StoreItemType.Unit] = new List<StoreItemData>
        {
            Offer(storeDatas.transform, StoreItemType.Unit, "store_units_1", "零件", 100, 0, 3, 0),
            Offer(storeDatas.transform, StoreItemType.Unit, "store_units_2", "零件", 1000, 50, 0, 0)
        };
        shop.storeDatas[StoreItemType.TechFragment] = new List<StoreItemData>
        {
            Offer(storeDatas.transform, StoreItemType.TechFragment, "store_fragments_1", "符文碎片", 100, 80, 0, 0)
        };
        shop.freeStoreSetting.cd = 3600;
        shop.freeStoreSetting.probSettings.Add(new TurretProbSetting { addLv = 0, prob = 1f });
        shop.cardStoreSetting.cd = 3600f;
        shop.cardStoreSetting.probs.Add(new TurretCardStoreProb
        {
            rarity = TurretRarity.Common,
            prob = new StringValue { value = "1" },
            num = new RandomInt { value = 1 }
        });

        root.AddComponent<SignInManager>();
        root.AddComponent<TaskManager>();

        RankManager rank = root.AddComponent<RankManager>();
        rank.leaderboardUpdateInterval = 3600;
        rank.insertAiInterval = 3600;

        PVERankManager pveRank = root.AddComponent<PVERankManager>();
        foreach (PVELeague league in Enum.GetValues(typeof(PVELeague)))
        {
            pveRank.leagueConfigs[league] = new LeagueConfig { displayName = PVEConfig.GetRankName(league) };
        }

        AccountManager account = root.AddComponent<AccountManager>();
        account.defaultDatas.Add(new AccountDefaultData { type = 0, defaultData = new GameDefaultData { level = 1 } });

        return root;
    }

    /// <summary>A shop offer: amount for price gems, or free by ad freeTimes a day, interval seconds apart.</summary>
    private static StoreItemData Offer(Transform parent, StoreItemType type, string id, string displayName, int amount, int price, int freeTimes, int interval)
    {
        StoreItemData data = new GameObject(id).AddComponent<StoreItemData>();
        data.transform.SetParent(parent, false);
        data.type = type;
        data.id = id;
        data.displayName = displayName;
        data.amount = amount;
        data.price = price;
        data.freeTimesPerDay = freeTimes;
        data.freeInterval = interval;
        return data;
    }
}
