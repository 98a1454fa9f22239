using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NetClient;
using SQLite4Unity3d;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class UGCMapTests : System.IDisposable
{
    // 12 card slots of the header: id and level, 8 bits each.
    static void AppendHeader(List<int> _bits, int _mapId, int _mapLevel, int _cardId, int _cardLevel)
    {
        UGCDataParser.AppendBits(_bits, (uint)_mapId, 4);
        UGCDataParser.AppendBits(_bits, (uint)_mapLevel, 8);
        UGCDataParser.AppendBits(_bits, (uint)_cardId, 8);
        UGCDataParser.AppendBits(_bits, (uint)_cardLevel, 8);
        _bits.AddRange(new int[11 * 16]);
    }

    [Fact]
    public void AnOpponentsDefenderFormReadsItsCardsTrapsAndStationedHeroInWireOrder()
    {
        List<int> bits = new List<int>();
        AppendHeader(bits, 3, 2, 5, 4);
        // one trap of class 1 at level 2 on row 2, column 3
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 16);
        UGCDataParser.AppendBits(bits, 3, 16);
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 8);
        // one hero 7 on the same tile: position, id, star, level, six skill levels, then 5000 max hp
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 16);
        UGCDataParser.AppendBits(bits, 3, 16);
        UGCDataParser.AppendBits(bits, 7, 16);
        UGCDataParser.AppendBits(bits, 4, 16);
        UGCDataParser.AppendBits(bits, 30, 8);
        bits.AddRange(new int[48]);
        UGCDataParser.AppendBits(bits, 5000, 24);
        // the rest of the hero's 724 bits
        bits.AddRange(new int[580]);

        // The form travels as a string and is read back bit by bit.
        OppoDefenderForm form = new OppoDefenderForm();
        form.Init(UGCDataParser.StringToBits(UGCDataParser.BitsToString(bits)));

        Assert.Equal(3, form.mHeaderInfo.MapId);
        Assert.Equal(2, form.mHeaderInfo.MapLevel);
        Assert.Equal(5, form.mHeaderInfo.MobCardId1);
        Assert.Equal(4, form.mHeaderInfo.MobCardLevel1);
        Assert.Equal(0, form.mHeaderInfo.MobCardId2);
        OppoDefenderForm.UnitInfo unit = Assert.Single(form.mUnitInfoList);
        Assert.Equal(new[] { 2, 3, 1, 2 }, new[] { unit.mX, unit.mZ, unit.mUnitId, unit.mUnitLevel });
        OppoDefenderForm.HeroInfo hero = Assert.Single(form.mHeroInfoList);
        Assert.Equal(new[] { 2, 3, 7, 30, 5000 }, new[] { hero.mX, hero.mZ, hero.mHeroId, hero.mLevel, hero.mHpMax });
    }

    [Fact]
    public void AFieldTakesItsBitsHighFirstAndAShortListGivesWhatIsLeft()
    {
        List<int> bits = new List<int> { 1, 0, 1, 1, 0 };
        Assert.Equal(5u, UGCDataParser.CovertBits(bits, 3));
        Assert.Equal(new List<int> { 1, 0 }, bits);
        Assert.Equal(2u, UGCDataParser.CovertBits(bits, 8));
        Assert.Empty(bits);
    }

    // The game's copy of the tables is a file that other runs may write over: the rows of these tests go into temp
    // tables on the game's own connection, which reads them before the file's, and they go when the test ends.
    static readonly List<string> s_tempTables = new List<string>();

    static bool HasTable(string _name)
    {
        SQLiteConnection db = Singleton<CatConfigDataMgr>.Instance.DS.Connection;
        return db.CreateCommand("select count(*) from sqlite_master where type = 'table' and name = ?", _name).ExecuteScalar<int>() > 0;
    }

    static void TempTable<T>(params T[] _rows) where T : ConfigDataBase
    {
        SQLiteConnection db = Singleton<CatConfigDataMgr>.Instance.DS.Connection;
        TableMapping map = db.GetMapping(typeof(T));
        string columns = string.Join(", ", map.Columns.Select(c => "\"" + c.Name + "\""));
        db.Execute(string.Format("drop table if exists temp.\"{0}\"", map.TableName));
        if (HasTable(map.TableName))
        {
            // the file's rows stay readable beside the test's, save those the test gives anew
            string keys = string.Join(", ", _rows.Select(r => map.PK.GetValue(r)));
            db.Execute(string.Format("create temp table \"{0}\" as select * from main.\"{0}\" where \"{1}\" not in ({2})", map.TableName, map.PK.Name, keys));
        }
        else
        {
            db.Execute(string.Format("create temp table \"{0}\" ({1})", map.TableName, columns));
        }
        string values = string.Join(", ", map.Columns.Select(c => "?"));
        foreach (T row in _rows)
        {
            db.Execute(string.Format("insert into temp.\"{0}\" ({1}) values ({2})", map.TableName, columns, values), map.Columns.Select(c => c.GetValue(row)).ToArray());
        }
        s_tempTables.Add(map.TableName);
    }

    public void Dispose()
    {
        foreach (string table in s_tempTables)
        {
            Singleton<CatConfigDataMgr>.Instance.DS.Connection.Execute(string.Format("drop table if exists temp.\"{0}\"", table));
        }
        s_tempTables.Clear();
    }

    static UGCBuildingMapInfo.UGCBuildingBase Slot(UGC_BUILDING_TYPE _type, int _index, int _activeLevel = 1)
    {
        return new UGCBuildingMapInfo.UGCBuildingBase { type = _type, index = _index, activeLevel = _activeLevel };
    }

    // The player's own map 9 at float island level 1 (traps up to level 2, cost limit 10), with traps of class 1
    // (one tile, two may be set, cost 3, levels 1-3), class 2 (two rows long, cost 4) and class 3 (a station trap) unlocked.
    static UGCMapModel EnterMyMap()
    {
        DebugAsset.Load_LocalAsset = true;
        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());

        // the traps and the float island's levels are the shipped tables' rows
        // the traps' upgrade cost is paid in gold, the shipped item 2
        // the game's other tables the player's models read at login, left empty
        foreach (System.Type table in typeof(ConfigDataBase).Assembly.GetTypes())
        {
            if (table.IsClass && !table.IsAbstract && !table.ContainsGenericParameters && typeof(ConfigDataBase).IsAssignableFrom(table)
                && !HasTable(table.Name) && !s_tempTables.Contains(table.Name))
            {
                typeof(UGCMapTests).GetMethod("TempTable", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(table)
                    .Invoke(null, new object[] { System.Array.CreateInstance(table, 0) });
            }
        }

        // the player's data comes before the player's models, as at login
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<CurrencyMgr>.Instance.Init();
        HeroModule.BizHero.Initialize();
        Singleton<PersistentMgr>.Instance.Init();
        IMainCityData city = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        city.GetBuildingData(BuildingType.FloatIsland).level.Value = 1;

        UGCBuildingMapInfo layout = Resources.LoadAssetAtPath<UGCBuildingMapInfo>("Assets/ExternalResources/dungeon_static/ugc_9.asset");
        layout.Initialize();
        layout.attackHeadquarters.index = 7;
        layout.defendHeadquarters.index = 56;
        // trap slots down column 0 (rows 0 to 3) and on column 2 of row 0, one slot opening at level 2 on row 4,
        // a barrack at row 6
        for (int row = 0; row < 4; row++)
        {
            layout.defendHeadquarters.traps.Add(Slot(UGC_BUILDING_TYPE.TYPE_TRAP, row * 8));
        }
        layout.defendHeadquarters.traps.Add(Slot(UGC_BUILDING_TYPE.TYPE_TRAP, 2));
        layout.defendHeadquarters.traps.Add(Slot(UGC_BUILDING_TYPE.TYPE_TRAP, 32, 2));
        layout.defendHeadquarters.barracks.Add(new UGCBuildingMapInfo.UGCBuildingBarrack { type = UGC_BUILDING_TYPE.TYPE_BARRACK, index = 48, activeLevel = 1 });

        UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        model.InitBaseData();
        model.InitUGCTrapList(new List<UgcUnitSet>());
        List<int> header = new List<int>();
        UGCDataParser.AppendBits(header, 9, 4);
        header.AddRange(new int[8 + 12 * 16 + 8 + 8]);
        model.InitDefForm(UGCDataParser.BitsToString(header));
        return model;
    }

    [Fact]
    public void ATrapGoesOnAFreeOpenSlotOfItsKindAndNotOnATakenTile()
    {
        UGCMapModel model = EnterMyMap();
        UGCItemTrap trap = model.GetBoUGCItem(BoUGCItemType.ME).GetTrapById(1);
        Assert.True(trap.IsActive());
        Assert.Equal(2, trap.mCanSetNum.Value);

        Assert.True(model.Tile(0, 1));
        Assert.Equal(1, trap.mCanSetNum.Value);
        Assert.Equal(3, model.GetCurrentTrapCost());
        Assert.True(model.IsDefFormDirty());
        // the tile is taken
        Assert.False(model.CanTileId(0, 1));
        Assert.False(model.Tile(0, 1));
        // not a trap slot, a slot not open at level 1, off the map
        Assert.False(model.CanTileId(1, 1));
        Assert.False(model.CanTileId(32, 1));
        Assert.False(model.CanTileId(64, 1));

        // moving the placed trap back onto its own tile is allowed
        Assert.True(model.CanTileId(0, 1, true));
        Assert.True(model.UnTile(0));
        Assert.Equal(2, trap.mCanSetNum.Value);
        Assert.False(model.UnTile(0));
    }

    [Fact]
    public void ALongTrapNeedsEveryTileItCoversOpenAndFree()
    {
        UGCMapModel model = EnterMyMap();
        // class 2 is two rows long: on row 0 it covers rows 0 and 1
        Assert.Equal(new List<int> { 0, 8 }, model.GetTileIndexList(0, 2));
        // on row 3 its second tile (row 4) is not open at level 1; on row 7 it runs off the map
        Assert.False(model.CanTileId(24, 2));
        Assert.Empty(model.GetTileIndexList(56, 2));
        Assert.True(model.Tile(0, 2));
        // row 1 is covered by the long trap
        Assert.False(model.Tile(8, 1));
        Assert.True(model.Tile(16, 1));
        Assert.Equal(7, model.GetCurrentTrapCost());
    }

    [Fact]
    public void TrapsStopAtTheirCountAndAtTheIslandsCostLimit()
    {
        UGCMapModel model = EnterMyMap();
        Assert.True(model.Tile(0, 1));
        Assert.True(model.Tile(8, 1));
        // class 1 may be set twice
        Assert.Equal(0, model.GetBoUGCItem(BoUGCItemType.ME).GetTrapById(1).mCanSetNum.Value);
        Assert.False(model.Tile(16, 1));
        // 6 spent of 10: the long trap (4) fits, then the station trap (1) would pass the limit
        Assert.True(model.Tile(16, 2));
        Assert.Equal(10, model.GetCurrentTrapCost());
        Assert.False(model.CanTileId(2, 3));
        // lifting a trap gives its cost back
        Assert.True(model.UnTile(0));
        Assert.True(model.Tile(2, 3));
        Assert.Equal(8, model.GetCurrentTrapCost());
    }

    [Fact]
    public void ATrapUpgradesOnlyWithItsCostPaidAndBelowTheIslandsLevelLimit()
    {
        UGCMapModel model = EnterMyMap();
        UGCItemTrap trap = model.GetBoUGCItem(BoUGCItemType.ME).GetTrapById(1);
        Assert.Equal(1, trap.GetItemLevel());
        Assert.True(trap.IsMaxLevel());
        Assert.True(trap.CanAddItemLevel());

        // level 1 costs 100 gold
        Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(99, ItemType.Gold);
        Assert.False(trap.CanUpgrade());
        Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(100, ItemType.Gold);
        Assert.True(trap.CanUpgrade());

        // the island at level 1 allows traps up to level 2; level 3 is the trap's last
        trap.SetItemLevel(2);
        Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(1000, ItemType.Gold);
        Assert.True(trap.IsMaxLevel());
        Assert.False(trap.CanAddItemLevel());
        Assert.False(trap.CanUpgrade());
        trap.SetItemLevel(3);
        Assert.False(trap.IsMaxLevel());
    }

    [Fact]
    public void TheSavedDefenceFormPlacesItsTrapsAndCardsOnMyBattleMap()
    {
        UGCMapModel model = EnterMyMap();
        List<int> bits = new List<int>();
        AppendHeader(bits, 9, 1, 0, 0);
        // a class 1 trap at level 2 on row 1 and a class 3 station trap on row 2
        UGCDataParser.AppendBits(bits, 2, 8);
        UGCDataParser.AppendBits(bits, 1, 16);
        UGCDataParser.AppendBits(bits, 0, 16);
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 2, 8);
        UGCDataParser.AppendBits(bits, 2, 16);
        UGCDataParser.AppendBits(bits, 0, 16);
        UGCDataParser.AppendBits(bits, 3, 8);
        UGCDataParser.AppendBits(bits, 1, 8);
        UGCDataParser.AppendBits(bits, 0, 8);
        model.InitDefForm(UGCDataParser.BitsToString(bits));

        Assert.False(model.IsDefFormDirty());
        Assert.Equal(1, model.GetBoUGCItem(BoUGCItemType.ME).GetTrapById(1).mCanSetNum.Value);
        Assert.Equal(0, model.GetBoUGCItem(BoUGCItemType.ME).GetTrapById(3).mCanSetNum.Value);
        Assert.False(model.CanTileId(8, 1));
        UGCBuildingMapInfo battleMap = model.GetMyBattleMapInfo();
        Dictionary<int, UGCBuildingMapInfo.UGCBuildingBase> buildings = battleMap.GetAllBuildingDict();
        Assert.Equal(102, buildings[8].id);
        Assert.Equal(301, buildings[16].id);
        Assert.Equal(0, buildings[24].id);
        // the map's own layout is left as it was
        Assert.Equal(0, UGCMapInfoManager.Instance.Load(9).GetAllBuildingDict()[8].id);
    }

    [Fact]
    public void OnlyAnOwnedHeroIsStationedAndOnlyOnABarrackOrAStationTrap()
    {
        UGCMapModel model = EnterMyMap();
        int stationed = 0;
        Assert.False(HeroModule.BizHero.IsHeroActived(1));
        // hero 1 is not the player's yet: not even the barrack takes it
        Assert.False(model.StationHero(48, 1, x => stationed = x));
        // a plain trap's tile and an empty trap slot take no hero
        Assert.True(model.Tile(0, 1));
        Assert.False(model.StationHero(0, 1, x => stationed = x));
        Assert.False(model.StationHero(8, 1, x => stationed = x));
        Assert.Equal(0, stationed);
        Assert.False(model.UnStationHero(48));
        Assert.DoesNotContain(model.GetMyDefSeriliazeDataList(), grid => grid.mStationHeroId != 0);
        Assert.DoesNotContain(model.GetUGCMapEditHandle().GetCandidateHeroList(), hero => hero.id == 1);
    }
}
