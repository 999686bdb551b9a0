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
        tech.pageSettings = new List<TechPageSetting> { new TechPageSetting { index = 0 } };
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

        // The tutorial's texts and stages are not set up yet: only the guides that the code looks
        // up by type are there (they start at no stage), and a plain mask.
        GuideManager guide = root.AddComponent<GuideManager>();
        guide.guides = new List<GuideData>
        {
            new GuideData { guideId = 1, type = GuideType.DamageX2 },
            new GuideData { guideId = 2, type = GuideType.Tech },
            new GuideData { guideId = 3, type = GuideType.Hero },
            new GuideData { guideId = 4, type = GuideType.PVE }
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
        shop.storeDatas[StoreItemType.Unit] = new List<StoreItemData>();
        shop.storeDatas[StoreItemType.TechFragment] = new List<StoreItemData>();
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
}
