/*
 * Shows one mutual-help log entry. Awake looks up two child Text controls by name, and InitInfo
 * writes the entry's name and its quantity prefixed with "X". Awake has to run first, or the Text
 * fields are still unset.
 */
using UnityEngine.UI;
using UnityEngine;

public class GuildMutualHelpResultLog : MonoBehaviour
{
	private Text Txt_Name;

	private Text Txt_Static;

	private void Awake()
	{
		Txt_Name = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_Name");
		Txt_Static = UGUITool.GetChildControl<Text>(base.gameObject, "Txt_Static");
	}

	public void InitInfo(MutualHelpLog _info)
	{
		Txt_Name.text = _info.name;
		Txt_Static.text = StringUtil.StringBuild("X", _info.quantity);
	}
}
