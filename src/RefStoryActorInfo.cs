/*
 * Stores where each actor sits in story scenes: model position, rotation and scale for the left
 * and right sides plus dialog box offsets, found by actor ID.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 剧情演绎角色位置表
/// </summary>
public class RefStoryActorInfo : CatConfigDataBase<RefStoryActorInfo>
{
	[PrimaryKey]
	public int ActorID;//角色ID

	public Vector3 LeftPos;//左侧面位置

	public Vector3 RightPos;//右侧面位置

	public Vector3 LeftRotate;//左侧旋转角度

	public Vector3  RightRotate;//右侧旋转角度

	public Vector3 Sacle;//人物模型大小

	public Vector3 DialogBoxLeftBox;//左侧对话框偏移

	public Vector3 DialogBoxRigthBox;//右侧对话框偏移

	public RefStoryActorInfo()
	{ }

	public static RefStoryActorInfo GetRefData(int _id)
	{
		RefStoryActorInfo _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefStoryActorInfo doesn't exist key : {0}", _id));
			// On a miss, every Vector3 in the blank row is zero, Sacle included.
			_result = new RefStoryActorInfo();
		}
		return _result;
	}
}
