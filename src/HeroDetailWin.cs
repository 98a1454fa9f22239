/*
 * Builds the hero attribute list once from the RefProperties table and keeps each value text up to
 * date through a subscription to the hero's property changes. OnInitGUI puts visible records into
 * four lists by property type and, for each non-empty list, adds a grid under Go_Group holding a
 * name text followed by an empty value text for every record. Each value text is stored under its
 * ActorPropertyType, and OnHeroAttributeChange writes to it when that property changes; property
 * changes with no matching text are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;

public class HeroDetailWin : UIBaseWindow {
    /// <summary>
    /// Maps each shown property to its value text; filled only in OnInitGUI and read on every
    /// property change.
    /// </summary>
    Dictionary<ActorPropertyType, Text> __Type2Text = new Dictionary<ActorPropertyType, Text>();

	public Font UsedFont;
	private int __Title_Font_Size = 40;
	private int __Field_Font_Size = 37;
	private RectTransform __Detail_Group;
	private Text __hero_info;
    protected override void OnInitGUI () {
        base.OnInitGUI();
		__hero_info = UGUITool.GetChildControl<Text>(gameObject, "Img_BackGround/Img_Introduce/Txt_Info");
		
		//fillup detail info with layout grids
		__Detail_Group = transform.Find("Img_BackGround/Img_Attribute/Go_ScrollRect/Go_Group") as RectTransform;

		// Records of any type other than the four listed get no row, and records with Visible
		// false are skipped before sorting.
		List<RefProperties> baseValList = new List<RefProperties>();
		List<RefProperties> battleValList = new List<RefProperties>();
		List<RefProperties> unitVal1List = new List<RefProperties>();
		List<RefProperties> unitVal2List = new List<RefProperties>();
		IEnumerator<RefProperties> _enumerator = RefProperties.GetEnumerator();
		while(_enumerator.MoveNext()){
			var refRecord = _enumerator.Current;
			if(refRecord.Visible == false)continue;
			switch(refRecord.Type){
				case (int)PropertiesType.BaseVal:
					baseValList.Add(refRecord);
					break;
				case (int)PropertiesType.BattleVal:
					battleValList.Add(refRecord);
					break;
				case (int)PropertiesType.Unit2FloatVal:
					unitVal1List.Add(refRecord);
					break;
				case (int)PropertiesType.Unit2PerVal:
					unitVal2List.Add(refRecord);
					break;
			}
		}
		// Each non-empty group gets its own grid child with 250 by 45 cells, in the order base,
		// battle, Unit2FloatVal, Unit2PerVal.
		if(baseValList.Count > 0){
			GameObject _go = new GameObject();
			UGUITool.SetParentEx(__Detail_Group, _go.transform);
			GridLayoutGroup _gLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_go);
			_gLayout.cellSize = new Vector2(250, 45);
			_go.SetActive(true);
			Text _t;
			for (int i = 0; i < baseValList.Count; i++) {
				// Cells are added in pairs, name then value, so each name is followed by its value
				// in the grid's order.
				_t = UGUITool.CreateText(_go.transform, baseValList[i].Name, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleLeft;
				UGUITool.AddMissingComponent<Outline>(_t);

				_t = UGUITool.CreateText(_go.transform, string.Empty, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleRight;
				UGUITool.AddMissingComponent<Outline>(_t);

				// Dictionary.Add throws if two visible records share a Property, so each property
				// may appear only once across all four groups.
				__Type2Text.Add((ActorPropertyType)baseValList[i].Property, _t);
			}
		}
		if(battleValList.Count > 0){
			GameObject _go = new GameObject();
			UGUITool.SetParentEx(__Detail_Group, _go.transform);
			GridLayoutGroup _gLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_go);
			_gLayout.cellSize = new Vector2(250, 45);
			_go.SetActive(true);
			Text _t;
			for (int i = 0; i < battleValList.Count; i++) {
				_t = UGUITool.CreateText(_go.transform, battleValList[i].Name, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleLeft;
				UGUITool.AddMissingComponent<Outline>(_t);

				_t = UGUITool.CreateText(_go.transform, string.Empty, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleRight;
				UGUITool.AddMissingComponent<Outline>(_t);

				__Type2Text.Add((ActorPropertyType)battleValList[i].Property, _t);

			}
		}
		if(unitVal1List.Count > 0){
			GameObject _go = new GameObject();
			UGUITool.SetParentEx(__Detail_Group, _go.transform);
			GridLayoutGroup _gLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_go);
			_gLayout.cellSize = new Vector2(250, 45);
			_go.SetActive(true);
			Text _t;
			for (int i = 0; i < unitVal1List.Count; i++) {
				_t = UGUITool.CreateText(_go.transform, unitVal1List[i].Name, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleLeft;
				UGUITool.AddMissingComponent<Outline>(_t);

				_t = UGUITool.CreateText(_go.transform, string.Empty, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleRight;
				UGUITool.AddMissingComponent<Outline>(_t);

				__Type2Text.Add((ActorPropertyType)unitVal1List[i].Property, _t);
			}
		}
		if(unitVal2List.Count > 0){
			GameObject _go = new GameObject();
			UGUITool.SetParentEx(__Detail_Group, _go.transform);
			GridLayoutGroup _gLayout = UGUITool.AddMissingComponent<GridLayoutGroup>(_go);
			_gLayout.cellSize = new Vector2(250, 45);
			_go.SetActive(true);
			Text _t;
			for (int i = 0; i < unitVal2List.Count; i++) {
				_t = UGUITool.CreateText(_go.transform, unitVal2List[i].Name, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleLeft;
				UGUITool.AddMissingComponent<Outline>(_t);

				_t = UGUITool.CreateText(_go.transform, string.Empty, __Field_Font_Size, Color.white);
				_t.alignment = TextAnchor.MiddleRight;
				UGUITool.AddMissingComponent<Outline>(_t);

				__Type2Text.Add((ActorPropertyType)unitVal2List[i].Property, _t);
			}
		}
    }
    protected override void OnPreOpen() {
        base.OnPreOpen();
    }
    protected override void AddSubscribe() {
        base.AddSubscribe();
        // Adding the subscription to the window's subscribe collection ties its lifetime to the
        // window's subscription handling.
        subscribe.Add(HeroModule.BizHero.SubscribeProperties(x => OnHeroAttributeChange(x)));
    }

	/// <summary> CAT: 主角属性发生了变化(血量，内容) </summary>
	void OnHeroAttributeChange(DictionaryReplaceEvent<ActorPropertyType, float> _evt) {
		Text _t;
		// Values are truncated to int before display.
		if(__Type2Text.TryGetValue(_evt.Key, out _t)){
			int _num = (int)_evt.NewValue;
			string _content;
			// Types ordered after Dodge are treated as hundredths and shown as a whole percent;
			// 2550 becomes 25 after integer division and is shown as "25%".
			if(_evt.Key > ActorPropertyType.Dodge){
				_num /= 100;
				_content = _num.ToString() + "%";
			}else{
				_content = _num.ToString();
			}
			_t.text = _content;
		}
	}
}
