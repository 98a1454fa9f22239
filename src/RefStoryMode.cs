/*
 * Each row is one dialogue step: which actor shows, on which side, with which face, animation and
 * text key, found by dialogue ID.
 */
using LitJson;

public class RefStoryMode : CatConfigDataBase<RefStoryMode>
{
	/// <summary>
	/// The attribute still applies to DialogueID across the blank line.
	/// </summary>
	[PrimaryKey]

	public int DialogueID;//剧情ID

	public int ActorID;//剧情中要显示的ID

	public int PosLeftorRight;//左侧还是右侧出现

	public Emotion Face;//表情类型

	public string AnimationClipName;//动画片段名称

	public int DelayTime;//等待动画时间

	public bool IsLoop;//动画片段是否循环

	public string LanguageKeys;//对应的文字内容

	public RefStoryMode()
	{ }

	public static RefStoryMode GetRefData(int _id)
	{
		RefStoryMode _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefStoryMode doesn't exist key : {0}", _id));
			_result = new RefStoryMode();
		}
		return _result;
	}
}
