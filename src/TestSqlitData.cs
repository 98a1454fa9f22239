/*
 * Exercises the config data manager from an on-screen test panel. Start launches the manager's
 * init coroutine, and OnDestroy closes its data service. The "begin" button toggles a UnitData
 * query on every frame, and the other button runs a single one. Each query returns early until the
 * manager reports Inited, then logs its elapsed milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;

#region "Using Section"
using System;
using System.Diagnostics;

#endregion
// ##############################################################
// Class       : TestSqlitData
// Description : 
//          1) Test Sqlite data service of CatConfigDataService.
//          2) Init CatConfigDataMgr first if you wanna to query or update it.
// ##############################################################
public class TestSqlitData : MonoBehaviour {
	
	public Text DebugText;	
	
	private System.Diagnostics.Stopwatch watch;
	private bool flag = false;
	/// <summary>
	/// Flips between 7 and 265 on each UnitData query.
	/// </summary>
	private int key = 7;
	
	private UnitData unitData = new UnitData();
	
	private StageData stageData = new StageData();
		
	/// <summary>
	/// Vector fields are stored as semicolon-separated text.
	/// </summary>
	private string insertSql = @"INSERT INTO [UnitData] (Name, ActorId, ActorName, Position,EulerAngles,Scale, 
                Actortype,UnitTrigger,UnitTriggerArg, MapTriggerId, Prefab,
                StageId,
                ScaleMultiple,
                DropIDs)
                VALUES ('_unit_1', '206', 'm1', '18.02214;1.345219;-82.66476', '2.504574E-06;-1.363653E-14;4.635288E-13', '1;1;1', 'Mob', 'None', '', '2', 'Race_202', '7', '1.0', NULL);";
	
	void Start()
	{	
		// Init runs over several frames, so earlier queries hit the Inited check and do nothing.
		StartCoroutine(CatConfigDataMgr.Instance.Init(string.Empty));
	}
	
	void OnEnable()
	{
	}
	
	void OnDestroy()
	{
		CatConfigDataMgr.Instance.CloseDataService();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(flag)
			QueryUnitData();
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(10, 130, 150, 50), "begin"))
		{
			flag = !flag;
		}				
		if(GUI.Button(new Rect(10, 200, 150, 50), "query UnitData"))
		{
			QueryUnitData();
		}
	}
	
	void QueryActorData()
	{
		if(CatConfigDataMgr.Instance.Inited == false)
			return;
		
		int id = UnityEngine.Random.Range(1, 5000);
		watch.Reset();
		watch.Start();
		
		PersonData data = PersonData.GetRefData(id);
		ToConsole(data.ToString());
		watch.Stop();
		
		CatDebugger.Log("Query Person elapsed:" + watch.Elapsed.TotalMilliseconds.ToString());
	}
	
	void QueryUnitData()
	{
		if(CatConfigDataMgr.Instance.Inited == false)
		{
			return;
		}
		// StageData id 1 is also queried, before timing begins, so only the UnitData query is
		// measured.
		CatConfigDataMgr.Instance.Query<StageData>(ref stageData, 1);
		
		if(key == 7)
			key = 265;
		else
			key = 7;
		
		// StartNew already starts timing; calling Start on a running stopwatch has no further
		// effect.
		watch = System.Diagnostics.Stopwatch.StartNew();
		watch.Start();	
			
		CatConfigDataMgr.Instance.Query<UnitData>(ref unitData, key);
		
		watch.Stop();
		
		CatDebugger.Log("Query UnitData elapsed:" + watch.Elapsed.TotalMilliseconds.ToString());
	}
	
	void CreateUnitData()
	{
		// Runs the same insert 6000 times, one statement per call.
		for(int i = 0; i < 6000; ++i)
		{
			CatConfigDataMgr.Instance.DS.Execute(insertSql);
		}
		
	}
	
	void UpdateSKillData()
	{
		SkillData data = SkillData.GetRefData(1);
		data.Name = "修改的!";
		// A nonzero return counts as success.
		if(CatConfigDataMgr.Instance.DS.Update(data) != 0)
		{
			ToConsole("修改成功!");
		}
	}
	
	void ToConsole(string msg)
	{
		// Clearing first leaves only the newest message, preceded by a line break.
		DebugText.text = string.Empty;
		DebugText.text += System.Environment.NewLine + msg;
	}
}
