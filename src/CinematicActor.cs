/*
 * Drives a character's Animator. Move and Idle write the BaseLayerAction integer, and Move also
 * sets NormalizeSpeed. Emote swaps an emotion clip in through an override controller and turns on
 * the emote layer. OnAnimatorMove passes NormalizeSpeed to ProcessMove only while the base layer
 * sits in a state tagged Move and is not blending. CurrentEmotion reports the last emotion given
 * to Emote.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicActor : MonoBehaviour {
	public List<UnityEngine.AnimationClip> emotionList = new List<UnityEngine.AnimationClip>(); //所有情绪的动画列表
	private UnityEngine.Animator __animator; //actor动画控制对象
	private float __moveSpeed; //当前移动速度
	private Emotion __currentEmotion; //当前情绪
	
	/// <summary>
	/// Idle writes 0 and Move writes 1 to BaseLayerAction, and the Animator's transitions compare
	/// against these values.
	/// </summary>
	public static int IdleAction = 0; //Actor动作状态枚举
	public static int MoveAction = 1; //移动类动作
	private static int BaseLayerIndex = 0; //动作基础层索引
	private static int EmoteLayerIndex = 1; //情绪样式层索引
	private static int NextActionParamterHash = UnityEngine.Animator.StringToHash("BaseLayerAction"); //基础层动画切换参数
	private static int NormalizeSpeedParamterHash = UnityEngine.Animator.StringToHash("NormalizeSpeed"); //移动状态下的速度参数

	public UnityEngine.AnimatorStateInfo AnimatorStateInfo_BaseLayer {get{return __animator.GetCurrentAnimatorStateInfo(BaseLayerIndex);} } //动作基础层的动画状态

	void Start () {
		// The Animator is fetched here, so Move, Idle and Emote depend on Start having run first.
		__animator = GetComponent<UnityEngine.Animator>(); 
	}

	//动画移动只能配置在 idle 、和move d动画中，而且move 动画只能是在 移动过程，加速、减速、转弯过程都不能配置
	void OnAnimatorMove(){
		// Skipping transitions means ProcessMove runs only in a settled Move-tagged state, never
		// while blending into or out of it.
		if (AnimatorStateInfo_BaseLayer.IsTag("Move") && !__animator.IsInTransition(BaseLayerIndex))
		{
			ProcessMove(__animator.GetFloat(NormalizeSpeedParamterHash));
		}
	}

	#region events From animation timeline
	//动画事件，播放走路声音
	void OnPlayWalkEffect(float _param)
	{
	}
	//动画事件，播放跑步声音
	void OnPlayRunEffect(float _param)
	{
	}
	#endregion
	#region animator parameters interface
	//基础动画层动作状态
	private int NextBaseLayerAction { get{return __animator.GetInteger(NextActionParamterHash);} set{__animator.SetInteger(NextActionParamterHash,value);} }

	//角色数据切换投影
	private void ProcessMove(float _moveSpeed){
	}

	/// <summary>
	/// 移动
	/// </summary>
	/// <param name="_normalizeSpeed">- speed*MoveMulyipleFactor </param>
	public void Move(float _normalizeSpeed){
		// Speed is set before the action switch, so the Move state reads the new speed as soon as
		// it is entered.
		__animator.SetFloat(NormalizeSpeedParamterHash,_normalizeSpeed);
		NextBaseLayerAction = MoveAction;
	}
	/// <summary>
	/// 待机
	/// </summary>
	public void Idle(){
		NextBaseLayerAction = IdleAction;
	}

	#endregion

	public Emotion CurrentEmotion {get{ return __currentEmotion;}}

	#region emotion decorator 播放表情，原走叙事动画中加表情，走悬疑动画中加表情，则必须要走相关的移动动画状态
	/// <summary>
	/// 播放表情
	/// </summary>
	/// <param name="_emotion">表情枚举.</param>
	/// <param name="_inDuration">In duration.</param>
	/// <param name="_keepDuration">Keep duration.</param>
	/// <param name="_outDuration">Out duration.</param>
	public void Emote(Emotion _emotion, float _inDuration, float _keepDuration, float _outDuration){
		UnityEngine.AnimatorOverrideController _aoc = new UnityEngine.AnimatorOverrideController();
		UnityEngine.AnimatorOverrideController _prevAoc = __animator.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
		// An existing override is unwrapped to its base controller, so repeated calls build on the
		// original controller and do not stack overrides.
		_aoc.runtimeAnimatorController = _prevAoc != null ? _prevAoc.runtimeAnimatorController : __animator.runtimeAnimatorController;
		// The Emotion value is used as a list index, so emotionList needs an entry at that
		// position; an emotion with value 2 reads emotionList[2].
		UnityEngine.AnimationClip _newEmotionClip = emotionList[(int)_emotion];
		// Overrides the original controller's default clip, emotionList[0], on every call.
		_aoc[emotionList[0]] = _newEmotionClip;
		__animator.runtimeAnimatorController = _aoc;
		// Weight 1 makes the emote layer apply in full.
		__animator.SetLayerWeight(EmoteLayerIndex,1);
		// Recording the emotion lets callers compare CurrentEmotion and skip redundant Emote
		// calls.
		__currentEmotion = _emotion;
	}
	#endregion

}
