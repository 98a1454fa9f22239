using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class HeroesTests
{
    // The shipped tables, two skills of hero 1 and their unlock levels (kept in the connection's
    // temporary tables), and hero 1 as the server sends it: level 12, every skill at level 1.
    static void LoadHeroOne()
    {
        DebugAsset.Load_LocalAsset = true;
        GameRun.RunToEnd(Singleton<LocalAssetMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLanguage(true, true);

        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefSkillLevel (SkillId integer primary key not null, HeroId integer, Category varchar, CostIdList01 varchar, CostIdList02 varchar, CostBaseNumList01 varchar, CostBaseNumList02 varchar, CostGrowthRate integer)");
        tables.Execute("INSERT OR REPLACE INTO RefSkillLevel VALUES (?, ?, ?, ?, ?, ?, ?, ?)", 101, 1, "MobaSkill01", "1001", "1002", "10", "4", 5000);
        tables.Execute("INSERT OR REPLACE INTO RefSkillLevel VALUES (?, ?, ?, ?, ?, ?, ?, ?)", 102, 1, "MobaSkill02", "1001", null, "6", null, 0);
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefSkillUnlock (Level integer primary key not null, MobaNeed1 integer, MobaNeed2 integer, RageNeed1 integer, RageNeed2 integer, RageNeed3 integer, SpecialSkillNeed integer)");
        tables.Execute("INSERT OR REPLACE INTO RefSkillUnlock VALUES (?, ?, ?, ?, ?, ?, ?)", 1, 5, 15, 20, 20, 20, 1);
        tables.Execute("INSERT OR REPLACE INTO RefSkillUnlock VALUES (?, ?, ?, ?, ?, ?, ?)", 2, 10, 15, 20, 20, 20, 30);
        tables.Execute("INSERT OR REPLACE INTO RefSkillUnlock VALUES (?, ?, ?, ?, ?, ?, ?)", 3, 20, 25, 20, 20, 20, 30);

        HeroModule.BizHero.Initialize();
        HeroModule.BizHero.InitServerHero(new List<NetClient.HeroInfo>
        {
            new NetClient.HeroInfo { _hero_id = 1, _level = 12, _star = 20, _runes = string.Empty, _skills_level = "1,1,1,1,1,1" },
        });
    }

    [Fact]
    public void ASkillsCostGrowsByItsRateForEachLevelAboveTheFirst()
    {
        LoadHeroOne();

        // Level 3 at a growth of 50%: 10 × (1 + 2 × 0.5) and 4 × 2.
        Assert.Equal(1001, HeroSkillTrainBiz.QueryCostId(101, 3, 0));
        Assert.Equal(20, HeroSkillTrainBiz.CalculateItemNeed(101, 3, 0));
        Assert.Equal(1002, HeroSkillTrainBiz.QueryCostId(101, 3, 1));
        Assert.Equal(8, HeroSkillTrainBiz.CalculateItemNeed(101, 3, 1));
        // No growth keeps the base; a slot without items costs nothing.
        Assert.Equal(6, HeroSkillTrainBiz.CalculateItemNeed(102, 9, 0));
        Assert.Equal(0, HeroSkillTrainBiz.QueryCostId(102, 2, 1));
    }

    [Fact]
    public void TheHerosLevelLocksLimitsOrAllowsASkillsNextLevel()
    {
        LoadHeroOne();

        Assert.Equal(1, HeroSkillTrainBiz.QuerySkillLevel(101, 1));
        // Hero level 12: the first moba skill opens at 5 and its level 2 needs 10, its level 3 20.
        Assert.Equal(HeroSkillTrainBiz.SkillState.Upable, HeroSkillTrainBiz.QuerySkillState(1, 101, 1));
        Assert.Equal(HeroSkillTrainBiz.SkillState.LevelLimit, HeroSkillTrainBiz.QuerySkillState(1, 101, 2));
        // The second moba skill opens only at 15.
        Assert.Equal(HeroSkillTrainBiz.SkillState.Lock, HeroSkillTrainBiz.QuerySkillState(1, 102, 1));
        Assert.Equal(15, HeroSkillTrainBiz.QuerySkillUnLockLevel(102));
        // The general table caps moba skills at 60.
        Assert.Equal(HeroSkillTrainBiz.SkillState.MaxLevel, HeroSkillTrainBiz.QuerySkillState(1, 101, 60));
    }

    // The skill training window opened on a hero with a skill of each kind: the first moba skill
    // can go up and shows its costs, the second is locked, the special skill waits for a higher
    // hero level and the rage group is locked; a skill's button opens and closes its detail.
    [Fact]
    public void TheSkillTrainingWindowShowsEachSkillsStateForTheCurrentHero()
    {
        LoadHeroOne();
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        // Hero 4 is hero 1 with a skill of each kind, kept in a temporary copy of the actor table.
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefActor AS SELECT * FROM main.RefActor");
        tables.Execute("DELETE FROM temp.RefActor WHERE Id = ?", 4);
        tables.Execute("INSERT INTO temp.RefActor SELECT * FROM main.RefActor WHERE Id = ?", 1);
        tables.Execute("UPDATE temp.RefActor SET Id = ?, mobaSkillIds = ?, RageSkill_1_Ids = ?, OffsettingSkillId = ? WHERE rowid = (SELECT max(rowid) FROM temp.RefActor)", 4, "101;102", "104;105;106", 107);
        foreach (object[] skill in new object[][] { new object[] { 104, "RageSkill01" }, new object[] { 105, "RageSkill02" }, new object[] { 106, "RageSkill03" }, new object[] { 107, "SpecialSkill" } })
        {
            tables.Execute("INSERT OR REPLACE INTO RefSkillLevel VALUES (?, ?, ?, ?, ?, ?, ?, ?)", skill[0], 4, skill[1], "1001", null, "5", null, 0);
        }
        GeneralDefine.HeroList = new List<int> { 1, 4 };
        HeroModule.BizHero.Initialize();
        HeroModule.BizHero.InitServerHero(new List<NetClient.HeroInfo>
        {
            new NetClient.HeroInfo { _hero_id = 4, _level = 12, _star = 20, _runes = string.Empty, _skills_level = "1,1,1,1,1,1" },
        });
        HeroModule.BizHero.SetCurrentHero(4);
        if (!CatGame.IsValid())
        {
            new GameObject("CatGame").AddComponent<CatGame>().enabled = false;
            new GameObject("GameBase").AddComponent<GameBase>();
        }
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootTwoD")));
        }
        try
        {
            UIBaseWindow window = Singleton<UIWindowController>.Instance.OpenWindowSync("HeroSkillTrainWin", new HeroSkillTrainBiz());
            PlayerLoop.RunFrame();
            Assert.NotNull(window);
            Transform skills = window.transform.Find("Go_SkillTrain");

            Transform moba1 = skills.Find("Go_BasicSkill/Go_MobaSkill1");
            Assert.Equal("1", moba1.Find("Go_SkillIcon/Txt_Level").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(moba1.Find("Btn_Upgrade").gameObject.activeSelf);
            Assert.True(moba1.Find("Go_SkillInfo/Go_Cost/Go_ItemCost0").gameObject.activeSelf);
            // Level 2 of skill 101 costs 10 × 1.5.
            Assert.Equal("15", moba1.Find("Go_SkillInfo/Go_Cost/Go_ItemCost0/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(moba1.Find("Go_SkillIcon/Go_Lock").gameObject.activeSelf);

            Transform moba2 = skills.Find("Go_BasicSkill/Go_MobaSkill2");
            Assert.True(moba2.Find("Go_SkillIcon/Go_Lock").gameObject.activeSelf);
            Assert.False(moba2.Find("Btn_Upgrade").gameObject.activeSelf);

            Transform special = skills.Find("Go_BasicSkill/Go_SpecialSkill");
            Assert.False(special.Find("Go_SkillIcon/Go_Lock").gameObject.activeSelf);
            Assert.False(special.Find("Btn_Upgrade").gameObject.activeSelf);
            Assert.True(special.Find("Go_SkillInfo/Txt_Tip").gameObject.activeSelf);

            Transform rage = skills.Find("Go_RageSkill");
            Assert.False(rage.Find("Go_Upgrade/Btn_Upgrade").gameObject.activeSelf);
            Assert.True(rage.Find("Go_RageSkillList/Go_RageSkill0/Go_SkillIcon/Go_Lock").gameObject.activeSelf);

            GameObject detail = window.transform.Find("Go_SkillInfo").gameObject;
            Assert.False(detail.activeSelf);
            GameRun.Tap(moba1.Find("Btn_Click").gameObject);
            Assert.True(detail.activeSelf);
            GameRun.Tap(moba1.Find("Btn_Click").gameObject);
            Assert.False(detail.activeSelf);
        }
        finally
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroSkillTrainWin", false);
            tables.Execute("DROP TABLE IF EXISTS temp.RefActor");
        }
    }

    // The hero list opened from the city: hero 1, owned, shows its level and stars; hero 2 is not
    // owned yet and shows its shards; clicking hero 1 makes it the current hero.
    [Fact]
    public void TheHeroListShowsOwnedHeroesWithTheirLevelAndTheOthersWithTheirShards()
    {
        LoadHeroOne();
        // Hero 2 is summoned with 30 shards.
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefHeroStar (actorID integer primary key not null, starLv integer, needShard integer)");
        tables.Execute("INSERT OR REPLACE INTO RefHeroStar VALUES (?, ?, ?)", 1, 2, 30);
        tables.Execute("INSERT OR REPLACE INTO RefHeroStar VALUES (?, ?, ?)", 2, 1, 30);
        GeneralDefine.HeroList = new List<int> { 1, 2 };
        HeroModule.BizHero.Initialize();
        HeroModule.BizHero.InitServerHero(new List<NetClient.HeroInfo>
        {
            new NetClient.HeroInfo { _hero_id = 1, _level = 12, _star = 20, _runes = string.Empty, _skills_level = "1,1,1,1,1,1" },
        });
        HeroesTests.OpenUi();
        try
        {
            UIBaseWindow window = Singleton<UIWindowController>.Instance.OpenWindowSync("HeroListWin");
            Assert.NotNull(window);
            for (int i = 0; i < 5; i++)
            {
                PlayerLoop.RunFrame();
            }
            HeroListItem[] items = window.GetComponentsInChildren<HeroListItem>();
            Assert.Equal(2, items.Length);
            Transform owned = items[0].transform;
            Assert.Equal("Aria", owned.Find("Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Lv.12", owned.Find("Txt_Level").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(owned.Find("Go_Star/Img_Star2").gameObject.activeSelf);
            Assert.False(owned.Find("Go_Star/Img_Star3").gameObject.activeSelf);
            Assert.False(owned.Find("Go_Shard").gameObject.activeSelf);
            Transform other = items[1].transform;
            Assert.False(other.Find("Txt_Level").gameObject.activeSelf);
            Assert.True(other.Find("Go_Shard").gameObject.activeSelf);

            HeroModule.BizHero.SetCurrentHero(2);
            GameRun.Tap(owned.gameObject);
            Assert.Equal(1, HeroModule.BizHero.GetCurrentHero());
        }
        finally
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroListWin", false);
        }
    }

    // Strengthening a piece takes the gold of its next level, and stops at the lower of the team
    // level's cap and the last level of the table.
    [Fact]
    public void StrengtheningAPieceNeedsTheGoldOfItsNextLevel()
    {
        LoadHeroOne();
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        HeroesTests.AddPieces();
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefEquUp (UpgradeLevel integer primary key not null, UpgradeCostGold integer)");
        tables.Execute("INSERT OR REPLACE INTO RefEquUp VALUES (?, ?)", 1, 100);
        tables.Execute("INSERT OR REPLACE INTO RefEquUp VALUES (?, ?)", 2, 250);
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefPlayerExp (Level integer primary key not null, heroLv integer, equipMax integer)");
        tables.Execute("INSERT OR REPLACE INTO RefPlayerExp VALUES (?, ?, ?)", 12, 14, 30);
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<CharacterMgr>.Instance.TeamLevel.Value = 12;
        Singleton<CurrencyMgr>.Instance.Init();
        try
        {
            HeroEquip weapon = new HeroEquip(1, new Item(2001), 1, 0, 0, 1, 0, 0, 0, 0);
            Assert.Equal(250, weapon.GetUpgradeNextLevelCost());

            Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(249, ItemType.Gold);
            Assert.False(weapon.CheckUpgradeCost());
            Assert.False(weapon.CheckCanUpgrade());
            Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(250, ItemType.Gold);
            Assert.True(weapon.CheckCanUpgrade());
            Assert.Equal(1, weapon.GetUpgardeNum());

            // At the table's last level nothing is left to strengthen, whatever the gold.
            weapon.EnchantLvl.Value = 2;
            Assert.False(weapon.CheckUpgradeLevelLimit());
            Assert.Equal(0, weapon.GetUpgardeNum());
        }
        finally
        {
            tables.Execute("DROP TABLE IF EXISTS temp.RefUniformItem");
        }
    }

    // Replacing hero 1's weapon: the bag's weapons are listed with the one recommended for the
    // hero first and selected; another row's click selects it and the details follow.
    [Fact]
    public void ReplacingAPieceListsTheBagsPiecesForItsSlotWithTheRecommendedOneFirst()
    {
        LoadHeroOne();
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        HeroesTests.AddPieces();
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<CharacterMgr>.Instance.TeamLevel.Value = 12;
        HeroesTests.OpenUi();
        // As at login, no hero is current before the player's heroes and pieces arrive.
        HeroModule.BizHero.SetCurrentHero(0);
        Singleton<ItemManager>.Instance.Initialize();
        // A hero shown in an earlier test is no longer the one the slots were built for.
        Singleton<ItemManager>.Instance.oldHeroId = -1;
        try
        {
            HeroModule.BizHero.InitServerHero(new List<NetClient.HeroInfo>
            {
                new NetClient.HeroInfo
                {
                    _hero_id = 1, _level = 12, _star = 20, _runes = string.Empty, _skills_level = "1,1,1,1,1,1",
                    _equips = new List<NetClient.HeroEquipInfo> { new NetClient.HeroEquipInfo { _slot_idx = 0, _equip = new NetClient.EquipInfo { _inst_id = 1, _item_id = 2001 } } },
                },
            });
            Dictionary<int, HeroEquip> bag = new Dictionary<int, HeroEquip>();
            for (int i = 2; i <= 4; i++)
            {
                bag[i] = new HeroEquip(i, new Item(2000 + i), 0, 0, 0, 0, 0, 0, 0, 0);
            }
            Singleton<ItemManager>.Instance.AddEquipment(bag);
            HeroModule.BizHero.SetCurrentHero(1);
            Singleton<ItemManager>.Instance.CurShowEquip.Value = Singleton<ItemManager>.Instance.WeaponSlot.Equip.Value;
            Assert.Equal(2001, Singleton<ItemManager>.Instance.CurShowEquip.Value.refEquipData.ItemID);

            Singleton<ItemManager>.Instance.DoOpenReplaceEquipList();
            PlayerLoop.RunFrame();
            Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened("CandidateEquipWin"));
            CandidateEquipControl[] rows = UnityEngine.Object.FindObjectsOfType<CandidateEquipControl>();
            Array.Sort(rows, (a, b) => string.CompareOrdinal(a.name, b.name));
            Assert.Equal(2, rows.Length);
            Assert.Equal(2002, rows[0].HeroEquip.Value.refEquipData.ItemID);
            Assert.True(rows[0].Img_Recommend.gameObject.activeSelf);
            Assert.Equal(2003, rows[1].HeroEquip.Value.refEquipData.ItemID);
            Assert.False(rows[1].Img_Recommend.gameObject.activeSelf);
            Assert.True(rows[0].transform.Find("Go_BGSelected").gameObject.activeSelf);
            Transform info = GameObject.Find("Go_PropertyAndButton").transform.parent;
            Assert.Equal("Physical Attack", info.Find("Go_PropertyAndButton/Go_Property/Go_Property0/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("+30", info.Find("Go_PropertyAndButton/Go_Property/Go_Property0/Txt_Value").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(info.Find("Go_PropertyAndButton/Go_Property/Go_Property1").gameObject.activeSelf);

            UnityEngine.EventSystems.PointerEventData press = new UnityEngine.EventSystems.PointerEventData(null);
            rows[1].OnPointerDown(press);
            rows[1].OnPointerUp(press);
            rows[1].OnPointerClick(press);
            Assert.Equal(2003, Singleton<ItemManager>.Instance.SelectedCandidateEquip.Value.refEquipData.ItemID);
            Assert.True(rows[1].transform.Find("Go_BGSelected").gameObject.activeSelf);
            Assert.False(rows[0].transform.Find("Go_BGSelected").gameObject.activeSelf);
            Assert.Equal("+10", info.Find("Go_PropertyAndButton/Go_Property/Go_Property0/Txt_Value").GetComponent<UnityEngine.UI.Text>().text);
        }
        finally
        {
            Singleton<UIWindowController>.Instance.CloseWindow("CandidateEquipWin", false);
            Singleton<ItemManager>.Instance.UnInit();
            tables.Execute("DROP TABLE IF EXISTS temp.RefUniformItem");
        }
    }

    // Hero 1's equipment: the worn weapon shows in its slot, the first relic slot is empty with a
    // relic of its kind in the bag and offers to add it, the second has none to add; a gear
    // slot's click opens its button list and shows the piece, and a second click closes it.
    [Fact]
    public void TheEquipmentWindowShowsTheWornPiecesAndOffersTheBagsRelicForAnEmptySlot()
    {
        LoadHeroOne();
        HeroesTests.AddPieces();
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        tables.Execute("DELETE FROM temp.RefUniformItem WHERE ItemID = ?", 2005);
        tables.Execute("INSERT INTO temp.RefUniformItem (ItemID, ItemType, Quality) VALUES (?, ?, ?)", 2005, "Pyx", 2);
        tables.Execute("INSERT OR REPLACE INTO RefEquip VALUES (?, ?, ?, ?, ?)", 2005, 4, "PhysAtk", "5", "");
        List<string> empty = HeroesTests.EmptyTables();
        // The shipped function-open rows are kept in a temporary copy beside the test's.
        if (!empty.Contains("RefFunctionOpen"))
        {
            tables.Execute("CREATE TEMP TABLE RefFunctionOpen AS SELECT * FROM main.RefFunctionOpen");
            empty.Add("RefFunctionOpen");
        }
        // Refining opens at team level 20 and star-up at 30.
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefFunctionOpen AS SELECT * FROM main.RefFunctionOpen");
        tables.Execute("DELETE FROM temp.RefFunctionOpen WHERE Id IN (?, ?)", 25, 46);
        tables.Execute("INSERT INTO RefFunctionOpen (Id, TeamLevelNeed) VALUES (?, ?)", 25, 20);
        tables.Execute("INSERT INTO RefFunctionOpen (Id, TeamLevelNeed) VALUES (?, ?)", 46, 30);
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<CharacterMgr>.Instance.TeamLevel.Value = 12;
        Singleton<CurrencyMgr>.Instance.Init();
        HeroesTests.OpenUi();
        // As at login, no hero is current before the player's heroes and pieces arrive.
        HeroModule.BizHero.SetCurrentHero(0);
        Singleton<ItemManager>.Instance.Initialize();
        // A hero shown in an earlier test is no longer the one the slots were built for.
        Singleton<ItemManager>.Instance.oldHeroId = -1;
        try
        {
            HeroModule.BizHero.InitServerHero(new List<NetClient.HeroInfo>
            {
                new NetClient.HeroInfo
                {
                    _hero_id = 1, _level = 12, _star = 20, _runes = string.Empty, _skills_level = "1,1,1,1,1,1",
                    _equips = new List<NetClient.HeroEquipInfo> { new NetClient.HeroEquipInfo { _slot_idx = 0, _equip = new NetClient.EquipInfo { _inst_id = 1, _item_id = 2001 } } },
                },
            });
            Singleton<ItemManager>.Instance.AddEquipment(new Dictionary<int, HeroEquip> { { 5, new HeroEquip(5, new Item(2005), 0, 0, 0, 0, 0, 0, 0, 0) } });
            HeroModule.BizHero.SetCurrentHero(1);

            UIBaseWindow window = Singleton<UIWindowController>.Instance.OpenWindowSync("HeroEquipWin");
            PlayerLoop.RunFrame();
            Assert.NotNull(window);
            Transform slots = window.transform.Find("Img_Mask/Go_EquipSlots");
            Transform weapon = slots.Find("Go_EquipSlot_1");
            Assert.True(weapon.Find("Go_EquipSlot/Go_EquipIcon/Img_ItemIcon").gameObject.activeSelf);
            Assert.False(weapon.Find("Go_EquipSlot/Btn_Add").gameObject.activeSelf);
            Assert.False(slots.Find("Go_EquipSlot_2/Go_EquipSlot/Go_EquipIcon/Img_ItemIcon").gameObject.activeSelf);
            Transform relic1 = slots.Find("Go_HallowsSlot_1");
            Assert.False(relic1.Find("Go_EquipSlot/Go_EquipIcon/Img_ItemIcon").gameObject.activeSelf);
            Assert.True(relic1.Find("Go_EquipSlot/Btn_Add").gameObject.activeSelf);
            Assert.False(relic1.Find("Go_EquipBtnList").gameObject.activeSelf);
            Assert.False(slots.Find("Go_HallowsSlot_2/Go_EquipSlot/Btn_Add").gameObject.activeSelf);

            GameRun.Tap(weapon.Find("Go_EquipSlot/Img_BG").gameObject);
            Assert.True(weapon.Find("Go_EquipBtnList").gameObject.activeSelf);
            Assert.Equal(2001, Singleton<ItemManager>.Instance.CurShowEquip.Value.refEquipData.ItemID);
            GameRun.Tap(weapon.Find("Go_EquipSlot/Img_BG").gameObject);
            Assert.False(weapon.Find("Go_EquipBtnList").gameObject.activeSelf);
        }
        finally
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipWin", false);
            Singleton<ItemManager>.Instance.UnInit();
            foreach (string table in empty)
            {
                tables.Execute(string.Format("DROP TABLE IF EXISTS temp.\"{0}\"", table));
            }
            tables.Execute("DROP TABLE IF EXISTS temp.RefUniformItem");
            tables.Execute("DROP TABLE IF EXISTS temp.RefFunctionOpen");
        }
    }

    // The game's tables that neither the file nor the test has, made empty for the test so that
    // their rows read as missing.
    static List<string> EmptyTables()
    {
        SQLite4Unity3d.SQLiteConnection db = Singleton<CatConfigDataMgr>.Instance.DS.Connection;
        List<string> made = new List<string>();
        foreach (Type table in typeof(ConfigDataBase).Assembly.GetTypes())
        {
            if (!table.IsClass || table.IsAbstract || table.ContainsGenericParameters || !typeof(ConfigDataBase).IsAssignableFrom(table))
            {
                continue;
            }
            SQLite4Unity3d.TableMapping map = db.GetMapping(table);
            int count = db.CreateCommand("SELECT count(*) FROM (SELECT name FROM sqlite_master UNION ALL SELECT name FROM sqlite_temp_master) WHERE name = ?", map.TableName).ExecuteScalar<int>();
            if (count == 0 && map.Columns.Length > 0)
            {
                List<string> columns = new List<string>();
                foreach (SQLite4Unity3d.TableMapping.Column column in map.Columns)
                {
                    columns.Add("\"" + column.Name + "\"");
                }
                db.Execute(string.Format("CREATE TEMP TABLE \"{0}\" ({1})", map.TableName, string.Join(", ", columns)));
                made.Add(map.TableName);
            }
        }
        return made;
    }

    // Weapons 2001, 2002 (recommended for hero 1) and 2003 and armour 2004, kept with the shipped
    // items in a temporary copy of their table.
    static void AddPieces()
    {
        CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefUniformItem AS SELECT * FROM main.RefUniformItem");
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefEquip (ItemID integer primary key not null, Slot integer, BaseAttributeType varchar, BaseAttributeValue varchar, RecommendHeroList varchar)");
        tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefProperties (Property integer primary key not null, Name varchar)");
        tables.Execute("INSERT OR REPLACE INTO RefProperties VALUES (?, ?)", (int)ActorPropertyType.PhysAtk, "PhysAtk");
        foreach (object[] piece in new object[][]
        {
            new object[] { 2001, 2, 0, "20", "" },
            new object[] { 2002, 3, 0, "30", "1" },
            new object[] { 2003, 1, 0, "10", "" },
            new object[] { 2004, 3, 1, "40", "1" },
        })
        {
            tables.Execute("DELETE FROM temp.RefUniformItem WHERE ItemID = ?", piece[0]);
            tables.Execute("INSERT INTO temp.RefUniformItem (ItemID, ItemType, Quality) VALUES (?, ?, ?)", piece[0], "Equip", piece[1]);
            tables.Execute("INSERT OR REPLACE INTO RefEquip VALUES (?, ?, ?, ?, ?)", piece[0], piece[2], "PhysAtk", piece[3], piece[4]);
        }
    }

    // The game's root and UI root without the start, and the city camera the hero windows hold still.
    static void OpenUi()
    {
        if (!CatGame.IsValid())
        {
            new GameObject("CatGame").AddComponent<CatGame>().enabled = false;
            new GameObject("GameBase").AddComponent<GameBase>();
        }
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootTwoD")));
        }
        if (!SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            GameObject city = new GameObject("HomeCamera");
            GameObject zoom = new GameObject("CameraZoom");
            zoom.transform.SetParent(new GameObject("CameraPivot").transform);
            zoom.transform.parent.SetParent(city.transform);
            new GameObject("Main Camera").AddComponent<Camera>().transform.SetParent(zoom.transform);
            city.AddComponent<HomeCameraMgr>();
            UnityEngine.Object.DontDestroyOnLoad(city);
        }
    }
}

// The jobs on heroes and their pieces from the start: the game is started against the server
// stand-in and the tester enters the world through the login, in a process of their own, since the
// world's managers keep the player.
[Collection("PlayerLoop")]
public class HeroesWorldTests
{
    // Exp given to hero 1 (level 12, no exp) in the world is spent level by level: 180 covers
    // level 12's 100 and leaves 80 of level 13's 150; past the team level's cap of 20 the rest
    // is dropped, and at the cap exp books can no longer be used.
    [Fact]
    public void AHerosExpIsSpentLevelByLevelUpToTheTeamLevelsCap()
    {
        HeroesWorldTests.World(() =>
        {
            CatConfigDataMgr tables = Singleton<CatConfigDataMgr>.Instance;
            tables.Execute("CREATE TEMP TABLE IF NOT EXISTS RefExp (Level integer primary key not null, ActorExp integer)");
            for (int level = 12; level < 20; level++)
            {
                tables.Execute("INSERT OR REPLACE INTO RefExp VALUES (?, ?)", level, level == 12 ? 100 : 150);
            }
            try
            {
                HeroModule.BizHero.AddHeroExp(1, 180);
                Assert.Equal(13, HeroModule.BizHero.GetHeroLevel(1));
                Assert.Equal(80, HeroModule.BizHero.GetBoHeroStructInList(1).exp);

                HeroModule.BizHero.AddHeroExp(1, 5000);
                Assert.Equal(20, HeroModule.BizHero.GetHeroLevel(1));
                Assert.Equal(0, HeroModule.BizHero.GetBoHeroStructInList(1).exp);
                Assert.False(HeroModule.BizHero.CheckDataHeroCanUseExpBook(1));
            }
            finally
            {
                tables.Execute("DROP TABLE IF EXISTS temp.RefExp");
            }
        });
    }

    // After entering the world as the program does: hero 1 reads an exp book and the server's
    // level and exp become the hero's, its attributes recomputed at the new level.
    [Fact]
    public void AnExpBookLevelsAHeroUpAfterEnteringTheWorld()
    {
        HeroesWorldTests.World(() =>
        {
            Assert.Equal(12, HeroModule.BizHero.GetHeroLevel(1));
            int hp = HeroModule.BizHero.GetProperty(1, ActorPropertyType.MaxHp);

            HeroModule.BizHero.HeroUpgradeLevel(1, 1001, 1);
            GameRun.Frames(120, () => HeroModule.BizHero.GetHeroLevel(1) != 12);
            Assert.Equal(13, HeroModule.BizHero.GetHeroLevel(1));
            Assert.Equal(50, HeroModule.BizHero.GetBoHeroStructInList(1).exp);
            // Each level turns the 10 strength into 10 life apiece.
            Assert.Equal(hp + 100, HeroModule.BizHero.GetProperty(1, ActorPropertyType.MaxHp));
        });
    }

    // A skill trained, a breakthrough and a star-up of hero 1, each answered by the server.
    [Fact]
    public void AHerosSkillBreakthroughAndStarGoUpAfterEnteringTheWorld()
    {
        HeroesWorldTests.World(() =>
        {

            bool? trained = null;
            HeroModule.BizHero.HeroSkillLevelUp(1, SkillCategory.MobaSkill01, (_ok, _data) => trained = _ok);
            GameRun.Frames(120, () => trained != null);
            Assert.True(trained);
            Assert.Equal(2, HeroModule.BizHero.GetHeroSkillTrainData(1).mobaLevel01);

            // The first breakthrough adds 10% of the base life (1000 and 11 levels of 10 strength
            // turned to 10 life each) and a talent of 5 attack.
            int hp = HeroModule.BizHero.GetProperty(1, ActorPropertyType.MaxHp);
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);
            bool? broken = null;
            HeroModule.BizHero.HeroBreak(1, _ok => broken = _ok);
            GameRun.Frames(120, () => broken != null);
            Assert.True(broken);
            Assert.Equal(1, HeroModule.BizHero.GetHeroBreakLevel(1));
            Assert.Equal(2100, hp);
            Assert.Equal(2310, HeroModule.BizHero.GetProperty(1, ActorPropertyType.MaxHp));
            Assert.Equal(attack + 5, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            HeroModule.BizHero.SetCurrentHero(1);
            HeroModule.BoHeroInfoStruct before = HeroModule.BizHero.GetBoHeroStructInList(1);
            HeroModule.BizHero.HeroUpgradeStar();
            GameRun.Frames(120, () => HeroModule.BizHero.GetBoHeroStructInList(1).phase != before.phase);
            Assert.Equal(before.phase + 1, HeroModule.BizHero.GetBoHeroStructInList(1).phase);
            // The next phase's life factor of 1.1 on the actor's 1000.
            Assert.Equal(2420, HeroModule.BizHero.GetProperty(1, ActorPropertyType.MaxHp));
        });
    }

    // Hero 1's weapon put on and strengthened through the windows: the empty weapon slot of the
    // equipment window lists the bag's weapons with weapon 7 chosen, and replacing puts it on with
    // its 20 attack; the worn weapon's slot opens its strengthening, which shows the gold held
    // against level 1's cost of 100, and the level the server grants adds half the weapon's attack
    // and shows level 2's cost of 250. Taken off, the hero is back to its own attack.
    [Fact]
    public void AWeaponIsPutOnAndStrengthenedThroughTheEquipmentWindows()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            ItemManager items = Singleton<ItemManager>.Instance;
            Assert.Null(items.WeaponSlot.Equip.Value);
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);
            string weapon = "Img_Mask/Go_EquipSlots/Go_EquipSlot_1/Go_EquipSlot/Img_BG";

            Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipWin");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroEquipWin"));
            GameRun.Click("HeroEquipWin", weapon);
            GameRun.Frames(30, () => GameRun.IsOpen("CandidateEquipWin"));
            Assert.Equal(7, items.SelectedCandidateEquip.Value.InstanceId);
            GameRun.Click("CandidateEquipWin", "Go_Info/Go_PropertyAndButton/Go_FunctionalButton/Btn_Replace");
            GameRun.Frames(120, () => items.WeaponSlot.Equip.Value != null);
            Assert.Equal(7, items.WeaponSlot.Equip.Value.InstanceId);
            Assert.Equal(attack + 20, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            GameRun.Click("HeroEquipWin", weapon);
            GameRun.Frames(30, () => GameRun.IsOpen("EquipStrengthenWin"));
            string panel = "Go_Strengthen/";
            Assert.Equal("25000", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_cost/Txt_cost"));
            Assert.Equal("/100", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_cost/Txt_Nextcost"));
            Assert.Equal("+20", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_attribute/Go_attribute1/Txt_beforenum"));
            Assert.Equal("+30", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_attribute/Go_attribute1/Txt_afternum"));
            GameRun.Click("EquipStrengthenWin", panel + "Btn_strengthen");
            GameRun.Frames(120, () => items.HeroEquipDict[7].EnchantLvl.Value == 1);
            Assert.Equal(1, items.HeroEquipDict[7].EnchantLvl.Value);
            // The panel shows the new level once the strengthening's effect has played.
            GameRun.Frames(180, () => HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_cost/Txt_Nextcost") == "/250");
            Assert.Equal("Lv.1", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_EquipName/Txt_EnhanceLv"));
            Assert.Equal("/250", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_cost/Txt_Nextcost"));
            Assert.Equal("+30", HeroesWorldTests.Label("EquipStrengthenWin", panel + "Go_attribute/Go_attribute1/Txt_beforenum"));
            Assert.Equal(attack + 30, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            items.CurShowEquip.Value = items.WeaponSlot.Equip.Value;
            items.DoUnfixEquip();
            GameRun.Frames(120, () => items.WeaponSlot.Equip.Value == null);
            Assert.True(items.EquipBackpackDict.ContainsKey(7));
            Assert.Equal(attack, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));
        });
    }

    // Hero 1's unique weapon trained to level 1 after entering the world: the level's 15 attack
    // counts once the hero's attributes are summed again, as the success window does.
    [Fact]
    public void TheUniqueWeaponIsTrainedAfterEnteringTheWorld()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);
            bool? trained = null;
            Singleton<ItemManager>.Instance.UpUniqueWeapon(1, _ok => trained = _ok);
            GameRun.Frames(120, () => trained != null);
            Assert.True(trained);
            Assert.Equal(1, HeroModule.BizHero.GetUniqueWeapon());
            HeroModule.BizHero.CalculateProperties(1, false);
            Assert.Equal(attack + 15, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));
        });
    }

    // A rune set in hero 1's first slot after entering the world: the slot takes the rune its
    // rank names and the rune's 12 defence counts.
    [Fact]
    public void ARuneIsSetAfterEnteringTheWorld()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            int defence = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysDef);
            Assert.Equal(0, HeroModule.BizRune.GetRuneIdAtSlot(1, 0));
            HeroModule.BizHero.HeroRuneInlay(0);
            GameRun.Frames(120, () => HeroModule.BizRune.GetRuneIdAtSlot(1, 0) != 0);
            Assert.Equal(3001, HeroModule.BizRune.GetRuneIdAtSlot(1, 0));
            Assert.Equal(defence + 12, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysDef));
        });
    }

    // The weapon put on hero 1 refined to level 1 after entering the world: half its base again
    // and the level's 5 attack count.
    [Fact]
    public void ARefinedWeaponAddsItsLevelsAttackAfterEnteringTheWorld()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            ItemManager items = Singleton<ItemManager>.Instance;
            items.CurShowEquip.Value = null;
            items.SelectedCandidateEquip.Value = items.EquipBackpackDict[7];
            items.DoReplaceEquip();
            GameRun.Frames(120, () => items.WeaponSlot.Equip.Value != null);
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);

            items.CurShowEquip.Value = items.WeaponSlot.Equip.Value;
            items.DoEquipRefine();
            GameRun.Frames(120, () => items.HeroEquipDict[7].RefineLv.Value == 1);
            Assert.Equal(1, items.HeroEquipDict[7].RefineLv.Value);
            Assert.Equal(attack + 15, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));
        });
    }

    // The level team edited after entering the world: hero 1 goes in as captain, once only; the
    // team is saved and the edit ends; taken out, the team has no captain.
    [Fact]
    public void TheTeamIsEditedAndSavedAfterEnteringTheWorld()
    {
        HeroesWorldTests.World(() =>
        {
            BattleTeamMgr teams = Singleton<BattleTeamMgr>.Instance;
            BattleTeamBiz team = teams.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
            team.Clear();
            Assert.True(team.AddHero(1));
            Assert.Equal(1, team.CaptainId);
            Assert.False(team.AddHero(1));

            teams.IsEditorTeam = true;
            bool? saved = null;
            teams.SetDungeonTeam(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, _ok => saved = _ok);
            GameRun.Frames(120, () => saved != null);
            Assert.True(saved);
            Assert.False(teams.IsEditorTeam);

            Assert.True(team.RemoveHero(1));
            Assert.Equal(-9999, team.CaptainId);
            Assert.Empty(team.HeroList);
        });
    }

    // The team icon window lists the heads of the list's heroes, hero 4's masked as it is not
    // owned; a click on hero 3's head makes it the team's icon once the server agrees, and a click
    // on hero 4's asks for nothing.
    [Fact]
    public void TheTeamIconIsChangedToAnOwnedHerosHeadInItsWindow()
    {
        HeroesWorldTests.World(() =>
        {
            Singleton<UIWindowController>.Instance.OpenWindow("TeamIconChangeWin");
            GameRun.Frames(30, () => GameRun.IsOpen("TeamIconChangeWin"));
            Transform row = GameRun.Find("TeamIconChangeWin", "Go_TeamIconChange/Go_ScrollRect/Content/Go_TeamIconGroup0");
            List<int> heroes = HeroModule.BizHero.SortOriginalHeroList();
            Transform owned = row.GetChild(heroes.IndexOf(3));
            Transform other = row.GetChild(heroes.IndexOf(4));
            Assert.False(owned.Find("Img_Mask").gameObject.activeSelf);
            Assert.True(other.Find("Img_Mask").gameObject.activeSelf);
            Assert.False(row.GetChild(3).gameObject.activeSelf);

            other.GetComponent<TeamIconItemControl>().OnPointerClick(null);
            owned.GetComponent<TeamIconItemControl>().OnPointerClick(null);
            GameRun.Frames(120, () => Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value == 3);
            Assert.Equal(3, Singleton<CharacterMgr>.Instance.TeamHeadIconId.Value);
        });
    }

    // The hero list opened in the city shows the heroes of the list: the player's heroes 1 and 3
    // with their levels, hero 4, not owned, with its shards instead.
    [Fact]
    public void TheHeroListInTheCityShowsThePlayersHeroes()
    {
        HeroesWorldTests.World(() =>
        {
            // As the main window's hero button does: the city of a later start in this process
            // does not open the main window again.
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroListWin"));
            GameRun.Frames(5, () => false);
            HeroListItem[] heroes = GameRun.Find("HeroListWin", "Panel_HeroList").GetComponentsInChildren<HeroListItem>();
            Assert.Equal(3, heroes.Length);
            Assert.Equal(new[] { "Lv.12", "Lv.10" }, heroes.Take(2).Select(_hero => _hero.transform.Find("Txt_Level").GetComponent<UnityEngine.UI.Text>().text));
            Assert.False(heroes[2].transform.Find("Txt_Level").gameObject.activeSelf);
            Assert.True(heroes[2].transform.Find("Go_Shard").gameObject.activeSelf);
        });
    }

    // Hero 3 starred up in the world: the five affinities hero 1 has with it go from level 1 to
    // level 2, each adding another tenth of hero 1's base magic defence of 50, and hero 1's
    // affinity window shows the new level's bonus.
    [Fact]
    public void AHerosAffinitiesRiseWhenTheLinkedHeroIsStarredUp()
    {
        HeroesWorldTests.World(() =>
        {
            Assert.Equal(5, HeroModule.BizHero.GetHeroAffinityCount(1));
            Assert.Equal(75, HeroModule.BizHero.GetProperty(1, ActorPropertyType.MagicDef));

            HeroModule.BizHero.SetCurrentHero(3);
            HeroModule.BizHero.HeroUpgradeStar();
            GameRun.Frames(120, () => HeroModule.BizHero.GetBoHeroStructInList(3).starLevel == 2);
            Assert.Equal(2, HeroModule.BizHero.GetBoHeroStructInList(3).starLevel);
            Assert.Equal(100, HeroModule.BizHero.GetProperty(1, ActorPropertyType.MagicDef));

            // Hero 1's affinity window shows the first affinity's bonus now and next, and that
            // hero 1's third star raises it.
            HeroModule.BizHero.SetCurrentHero(1);
            Singleton<UIWindowController>.Instance.OpenWindow("HeroAffinityWin");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroAffinityWin"));
            string details = "Go_HeroSkill/Go_AffinityDetails/";
            Assert.Equal("Brothers in arms", HeroesWorldTests.Label("HeroAffinityWin", "Go_HeroSkill/Go_AffinityList/Go_Scroll/Go_Grid/Go_AffinityGroup_For_HeroAffinity0/Txt_AffinitylName"));
            Assert.Equal("Magic defence +20%", HeroesWorldTests.Label("HeroAffinityWin", details + "Go_BaseValue/Txt_Details"));
            Assert.Equal("Magic defence +30%", HeroesWorldTests.Label("HeroAffinityWin", details + "Go_NextValue/Txt_Details"));
            Assert.Equal("Aria at 3 stars", HeroesWorldTests.Label("HeroAffinityWin", details + "Go_LevelUPConditions0/Txt_Details"));
        });
    }

    // The bag's pyx put in hero 1's first pyx slot adds its 30 attack; strengthened with the
    // other pyx of the bag, as the strengthening window sends the materials chosen, it reaches
    // level 1, whose coefficient adds half its attack, and the pyx eaten leaves the bag.
    [Fact]
    public void APyxIsSetAndStrengthenedWithAnotherPyx()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            ItemManager items = Singleton<ItemManager>.Instance;
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);
            items.CurShowEquip.Value = null;
            items.SelectedCandidateEquip.Value = items.EquipBackpackDict[8];
            items.DoReplaceEquip();
            GameRun.Frames(120, () => items.Pyx01Slot.Equip.Value != null);
            Assert.Equal(8, items.Pyx01Slot.Equip.Value.InstanceId);
            Assert.Equal(attack + 30, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));

            items.CurShowEquip.Value = items.Pyx01Slot.Equip.Value;
            items.DoPyxStrengthening(new List<uint>(), new List<uint> { 9 });
            GameRun.Frames(120, () => items.HeroEquipDict[8].EnchantLvl.Value == 1);
            Assert.Equal(1, items.HeroEquipDict[8].EnchantLvl.Value);
            Assert.False(items.EquipBackpackDict.ContainsKey(9));
            Assert.Equal(attack + 45, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));
        });
    }

    // Two runes 3001 of the bag composed into rune 3002: the server agrees and the tips window
    // names the rune made.
    [Fact]
    public void TwoRunesAreComposedIntoTheNextAndTheTipNamesIt()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            Assert.True(HeroModule.BizRune.IsRuneCanCompose(3002));
            HeroModule.BizRune.RuneCompose(3002);
            GameRun.Frames(120, () => GameRun.IsOpen("TipsMessageWin") && GameRun.Find("TipsMessageWin", "").GetComponentInChildren<TipControl>() != null);
            TipControl tip = GameRun.Find("TipsMessageWin", "").GetComponentInChildren<TipControl>();
            Assert.Contains("Ember Rune</color> is composed.", tip.GetComponentInChildren<UnityEngine.UI.Text>().text);
        });
    }

    // Five pieces smelted in the smelter's combine window, the bag's three weapons and the two
    // pieces hero 3 took off: adding all fills its five slots and shows their quality's cost of
    // 500; combining sends them, they leave the bag and the weapon the server gives comes in and
    // shows as the result.
    [Fact]
    public void FivePiecesAreSmeltedIntoTheOneTheServerGivesInTheCombineWindow()
    {
        HeroesWorldTests.World(() =>
        {
            ItemManager items = Singleton<ItemManager>.Instance;
            foreach (int piece in new[] { 13, 14 })
            {
                HeroesWorldTests.TakeOff(piece);
            }
            CombineBiz combine = new CombineBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("CombineWin", combine, null);
            GameRun.Frames(30, () => GameRun.IsOpen("CombineWin"));
            GameRun.Click("CombineWin", "Go_AddEquip/Go_EquipList/Btn_AddAll");
            Assert.Equal(new[] { 7, 10, 11, 13, 14 }, combine.CurEquipList.ConvertAll(_piece => _piece.InstanceId).OrderBy(_id => _id));
            Assert.Equal("500", HeroesWorldTests.Label("CombineWin", "Go_Combine/Go_ItemList/Go_Cost/Txt_Price"));

            GameRun.Click("CombineWin", "Go_Combine/Btn_Compound");
            GameRun.Frames(120, () => items.EquipBackpackDict.ContainsKey(12));
            Assert.Empty(combine.CurEquipList);
            foreach (int piece in new[] { 7, 10, 11, 13, 14 })
            {
                Assert.False(items.EquipBackpackDict.ContainsKey(piece));
            }
            Assert.Equal(2002, items.EquipBackpackDict[12].Item.UniformRefdata.ItemID);
            Go_CombineItem result = GameRun.Find("CombineWin", "Go_Combine/Go_ItemList/Go_CombineResult").GetComponent<Go_CombineItem>();
            GameRun.Frames(180, () => result.Euqip.Value != null);
            Assert.Equal(2002, result.Euqip.Value.Item.UniformRefdata.ItemID);
        });
    }

    // Hero 1's worn weapon starred up through the equipment window: the weapon's star-up button
    // opens the star-up window, a first-grade stone put in a slot gives half the chance, and the
    // star the server grants adds half the weapon's 20 attack.
    [Fact]
    public void AWornPieceIsStarredUpWithAStoneInTheStarUpWindow()
    {
        HeroesWorldTests.World(() =>
        {
            HeroModule.BizHero.SetCurrentHero(1);
            ItemManager items = Singleton<ItemManager>.Instance;
            items.CurShowEquip.Value = null;
            items.SelectedCandidateEquip.Value = items.EquipBackpackDict[7];
            items.DoReplaceEquip();
            GameRun.Frames(120, () => items.WeaponSlot.Equip.Value != null);
            int attack = HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk);

            Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipWin");
            GameRun.Frames(30, () => GameRun.IsOpen("HeroEquipWin"));
            GameRun.Click("HeroEquipWin", "Img_Mask/Go_EquipSlots/Go_EquipSlot_1/Go_EquipSlot/Img_BG");
            GameRun.Click("HeroEquipWin", "Img_Mask/Go_EquipSlots/Go_EquipSlot_1/Go_EquipBtnList/Btn_Forging");
            GameRun.Frames(30, () => GameRun.IsOpen("EquipUpgradeWin"));
            Assert.True(GameRun.IsOpen("EquipUpgradeWin"));
            Assert.Equal("3", GameRun.Find("EquipUpgradeWin", "Go_EquipRefine/Go_Gens/Go_Gen1/Text_Num").GetComponent<UnityEngine.UI.Text>().text);

            GameRun.Click("EquipUpgradeWin", "Go_EquipRefine/Go_Gens/Go_Gen1");
            Assert.Equal("2", GameRun.Find("EquipUpgradeWin", "Go_EquipRefine/Go_Gens/Go_Gen1/Text_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("50 %", GameRun.Find("EquipUpgradeWin", "Go_EquipRefine/Go_Successrate/Txt_Successrate").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Click("EquipUpgradeWin", "Go_EquipRefine/Btn_Upgrade");
            GameRun.Frames(120, () => items.HeroEquipDict[7].StarLv.Value == 1);
            Assert.Equal(1, items.HeroEquipDict[7].StarLv.Value);
            Assert.Equal(attack + 10, HeroModule.BizHero.GetProperty(1, ActorPropertyType.PhysAtk));
        });
    }

    // _piece is taken off the hero wearing it, as the piece's take-off button does, into the bag.
    static void TakeOff(int _piece)
    {
        ItemManager items = Singleton<ItemManager>.Instance;
        HeroModule.BizHero.SetCurrentHero(items.HeroEquipDict[_piece].ActorID);
        items.CurShowEquip.Value = items.HeroEquipDict[_piece];
        items.DoUnfixEquip();
        GameRun.Frames(120, () => items.EquipBackpackDict.ContainsKey(_piece));
        Assert.True(items.EquipBackpackDict.ContainsKey(_piece));
    }

    static string Label(string _window, string _path)
    {
        return GameRun.Find(_window, _path).GetComponent<UnityEngine.UI.Text>().text;
    }

    // The game started and the tester in the world; then _steps, and the game ends.
    static void World(Action _steps)
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            _steps();
        }
        finally
        {
            // The player leaves the world as the game's re-login does: the windows close and the
            // player's managers go, so the next start opens and fills them anew.
            HeroModule.BizHero.SetCurrentHero(0);
            CatGame.Instance.ReLogin();
            GameRun.End();
        }
    }
}
