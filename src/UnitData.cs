using UnityEngine;
using System.Collections.Generic;
using System;
using SQLite4Unity3d;

/// <summary>
/// Game unit Data.
/// </summary>
public class UnitData : CatConfigDataBase<UnitData>, IDirectSQLiteData
{
	/// <summary>
	/// The config Id
	/// </summary>
	[PrimaryKey]
	public int	Id;
	/// <summary>
	/// The config Name
	/// </summary>
	public string	Name;
	/// <summary>
	/// The actorconfig Id
	/// </summary>
	public int	ActorId;
	/// <summary>
	/// The actorconfig Name
	/// </summary>
	public string	ActorName;
	/// <summary>
	/// The config Position
	/// </summary>
	public Vector3	Position;
	/// <summary>
	/// The config EulerAngles
	/// </summary>
	public Vector3	EulerAngles;
	/// <summary>
	/// The config Scale
	/// </summary>
	public Vector3	Scale;
	/// <summary>
	/// The config Actortype
	/// </summary>
	public EActorType	Actortype;
	/// <summary>
	/// The config Unit Trigger
	/// </summary>
	public UnitTrigger UnitTrigger;
	/// <summary>
	/// The config Unit Trigger Arguments
	/// </summary>
	public string	UnitTriggerArg;
	/// <summary>
	/// The config Map Trigger Id
	/// </summary>
	public int	MapTriggerId;
	/// <summary>
	/// The config Prefab
	/// </summary>
	public string	Prefab;
	/// <summary>
	/// The config StageId
	/// </summary>
	public int	StageId;
	/// <summary>
	/// The config ScaleMultiple
	/// </summary>
	public float	ScaleMultiple;
    /// <summary>
    /// 掉落表Id串
    /// </summary>
	public List<int> DropIDs = new List<int>();

	/// <summary>
	/// The configMonster ShowType
	/// </summary>
	public MonsterShowType ShowType;
	/// <summary>
	/// Position after Born
	/// </summary>
	public Vector3 PositionAfterBorn;
    /// <summary>
    /// 战力设定
    /// </summary>
    public EFighterType FighterType = EFighterType.Defencer;
    /// <summary>
    /// 是否头顶显示黄色箭头
    /// </summary>
    public bool IsTip;
    /// <summary>
    /// 是不是BossCage目标怪
    /// </summary>
    public bool IsCage;
    /// <summary>
    /// 是否显示霸体Ui
    /// </summary>
    public bool IsShowSuperArmorBar;
    /// <summary>
    /// Boss显示UI的控制
    /// </summary>
    public bool IsShowBossUiLifeBar = true;
    /// <summary>
    /// 是否额外掉落
    /// </summary>
    public bool IsExtraDrop;
    /// <summary>
    /// 自定义材质
    /// </summary>
    public ActorMatType materialType;
    /// <summary>
    /// 组ID
    /// </summary>
    public int GroupId;
    /// <summary>
    /// 是否刷新怪物
    /// </summary>
    public bool IsRefreshMob;
    /// <summary>
    /// 可破坏物刷新的怪物ID
    /// </summary>
    public int BreakableRefreshMobId;

    /// <summary>
    /// Marked [Ignore] so the SQLite mapping skips it. Neither OnGetValue nor LoadFromSO sets it.
    /// </summary>
    [Ignore]
    public string guid;

	/// <summary>
	/// Field initializers still run here, so FighterType starts as Defencer and IsShowBossUiLifeBar
	/// as true until a load overwrites them.
	/// </summary>
	public UnitData()
	{}

    /// <summary>
    /// 从MapConfigSoData 对象中加载数据
    /// </summary>
    /// <param name="_data"></param>
    public void LoadFromSO(SoStageData.SoUnitData _data)
    {
        Id = _data.Id;
	    Name= _data.Name;
	    ActorId= _data.ActorId;
	    ActorName= _data.ActorName;
	    Position= _data.Position;
	    EulerAngles=_data.EulerAngles;
	    Scale=_data.Scale;
	    Actortype= _data.Actortype;
	    UnitTrigger= _data.UnitTrigger;
	    UnitTriggerArg= _data.UnitTriggerArg;
	    MapTriggerId= _data.MapTriggerId;
	    Prefab = _data.Prefab;
	    StageId = _data.StageId;
	    ScaleMultiple = _data.ScaleMultiple;
	    // AddRange appends to whatever DropIDs already holds. On a fresh instance the list starts
	    // empty, so it ends equal to the source.
	    DropIDs.AddRange(_data.DropIDs);
	    ShowType = _data.ShowType;
		PositionAfterBorn = _data.PositionAfterBorn;
        FighterType = _data.FighterType;
        IsTip = _data.IsTip;
        IsShowBossUiLifeBar = _data.IsShowBossUiLifeBar;
        IsCage = _data.IsCage;
        IsShowSuperArmorBar = _data.IsShowSuperArmorBar;
        IsExtraDrop = _data.IsExtraDrop;
        GroupId = _data.GroupId;
        IsRefreshMob = _data.IsRefreshMob;
        materialType = _data.materialType;
        BreakableRefreshMobId = _data.BreakableRefreshMobId;
    }

    /// <summary>
    /// Implements the IDirectSQLiteData OnGetValue method,
    /// Read a record from the database, then assign the value.
    /// </summary>
    /// <param name='stmt'>
    /// Stmt.
    /// </param>
    public void OnGetValue(IntPtr stmt)
    {
        // Columns are read by position, not by name, so the table's column order must match these
        // indexes exactly.
        Id = SQLite3.ColumnInt(stmt, 0);
        Name = SQLite3. ColumnString (stmt,1);
        ActorId = SQLite3.ColumnInt(stmt, 2);
        ActorName = SQLite3. ColumnString (stmt,3);
        Position = String2Vector3(SQLite3. ColumnString (stmt,4));
        EulerAngles = String2Vector3(SQLite3. ColumnString (stmt,5));
        Scale = String2Vector3(SQLite3. ColumnString (stmt,6));
        // Enum.Parse needs the stored text to be a defined member name, matched case-sensitively.
        // It throws on anything else, including null.
        Actortype = (EActorType)Enum.Parse(typeof(EActorType), SQLite3. ColumnString (stmt, 7));
        UnitTrigger = (UnitTrigger)Enum.Parse(typeof(UnitTrigger), SQLite3. ColumnString (stmt, 8));
 		UnitTriggerArg= SQLite3. ColumnString (stmt,9);
		MapTriggerId = SQLite3.ColumnInt(stmt, 10);
		Prefab=SQLite3. ColumnString (stmt,11);
        StageId = SQLite3.ColumnInt(stmt, 12);
        // The column is read as a double and narrowed to float.
        ScaleMultiple = (float) SQLite3. ColumnDouble (stmt,13);

		//drops
        String2List(ref DropIDs, SQLite3.ColumnString(stmt, 14), typeof(int));
        ShowType = (MonsterShowType)Enum.Parse(typeof(MonsterShowType), SQLite3. ColumnString (stmt, 15));
        PositionAfterBorn = String2Vector3(SQLite3. ColumnString (stmt,16));
        FighterType = (EFighterType)Enum.Parse(typeof(EFighterType), SQLite3.ColumnString(stmt, 17));
        // Only the value 1 counts as true. 0, NULL and any other number give false.
        if (SQLite3.ColumnInt(stmt, 18) == 1)
        {
            IsTip = true;
        }
        else
        {
            IsTip = false;
        }

        if (SQLite3.ColumnInt(stmt, 19) == 1) {
            IsShowBossUiLifeBar = true;
        }
        else {
            IsShowBossUiLifeBar = false;
        }

        if (SQLite3.ColumnInt(stmt, 20) == 1)
        {
            IsCage = true;
        }
        else
        {
            IsCage = false;
        }

        if (SQLite3.ColumnInt(stmt, 21) == 1)
        {
            IsShowSuperArmorBar = true;
        }
        else
        {
            IsShowSuperArmorBar = false;
        }

        // Index 22 is not read here and IsExtraDrop sits at 23, so adding or removing a column
        // before it shifts this read and every later one.
        if (SQLite3.ColumnInt(stmt, 23) == 1)
        {
            IsExtraDrop = true;
        }
        else
        {
            IsExtraDrop = false;
        }

        GroupId = SQLite3.ColumnInt(stmt, 24);

        if (SQLite3.ColumnInt(stmt, 25) == 1) {
            IsRefreshMob = true;
        }
        else
        {
            IsRefreshMob = false;
        }

        BreakableRefreshMobId = SQLite3.ColumnInt(stmt, 26);
    
    }

	/// <summary>
	/// Looks up a loaded row by its primary key through the base class.
	/// </summary>
	public static UnitData GetRefData(int _id)
	{
		return UnitData.GetDataByKey(_id);
	}
}
