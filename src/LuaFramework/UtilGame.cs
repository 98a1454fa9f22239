/*
 * Static bridge methods that turn plain arguments into calls on the game's singletons, scene
 * objects and Lua controllers; several take LuaFunction callbacks or call Lua controllers by name
 * through Util.CallMethod. Most of the methods fetch the current dungeon stage from DungeonMgr and
 * forward to it only when it is a NoviceStage, building Vector3 values from loose float triples on
 * the way; otherwise they do nothing or return 0. The rest read or write state held by
 * ItemManager, CharacterMgr, ThirdPlatformManager, GameMessage and static flags on MainStage and
 * ActivityController, or build form data for PHP requests run as coroutines. Some methods come in
 * pairs that must be called in order: InitializeActivityEnergyReceive before
 * UnInitializeActivityEnergyReceive, SetParentEx before RestParentEx, SendNoticeRequestToPHP with
 * NoticeContentCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LuaFramework;
using NetClient;
using LuaInterface;

namespace LuaFramework
{
    /// <summary>
    /// Declares no fields, so calls share no state through this class; all state lives in the
    /// singletons and static members it touches.
    /// </summary>
    public class UtilGame
    {
		#region
		public UtilGame()
		{
		}

		/// <summary>
		/// Joins account id, player id, server id and the protocol text with the ";_;_;" separator,
		/// in that order, and passes the result to processPlatformPay. Example: AccountID 7,
		/// PlayerID 9, ServerID 2 and protocol "buy" give "7;_;_;9;_;_;2;_;_;buy".
		/// </summary>
		public static void SendProtocolToPhpServer(string protocol)
		{
			string sendStr = string.Format("{0};_;_;{1};_;_;{2};_;_;{3}",ThirdPlatformConfig.AccountID, ThirdPlatformConfig.PlayerID,
				ThirdPlatformConfig.ServerID, protocol);
			Singleton<ThirdPlatformManager>.Instance.processPlatformPay(sendStr);
		}

        /// <summary>
        /// The body is empty, so a call has no effect; call sites compile with a warning that
        /// carries the attribute message.
        /// </summary>
        [Obsolete("增加货币已经被去除,由统一的服务器通知进行处理,相关人员知悉")]
		public static void AddCurrency(int count, int type)
		{
		}
		
		/// <summary>
		/// The JSON must map onto GainItemBatch through LitJson; if parsing throws, nothing is
		/// added and no window opens.
		/// </summary>
		public static void AddGainItem(string jsonString)
		{
			GainItemBatch gainItemBatchBiz = LitJson.JsonMapper.ToObject<GainItemBatch>(jsonString);

			// Heroes and equipment go into ItemManager before the window opens. The item set is
			// only handed to the award window here and is not added through ItemManager by this
			// method.
			Singleton<ItemManager>.Instance.AddHeroList(gainItemBatchBiz._hero_set);
			Singleton<ItemManager>.Instance.AddEquipList(gainItemBatchBiz._equip_set);

			AwardReceiveBiz _award = new AwardReceiveBiz(gainItemBatchBiz._hero_set,
			                                             gainItemBatchBiz._equip_set,
			                                             gainItemBatchBiz._item_set,
			                                             null);
			// The window receives the award object built just above as its open argument.
			Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _award);
		}
		#endregion
  
		#region


        #region 剧情对话内容
        //剧情动画
        ////播放1个动画
        public static void PlayCameraAnim(string aniName)
        {
            // The "as" cast gives null when the current stage is missing or is not a NoviceStage,
            // so the call is skipped silently. The novice wrappers below use this same guard.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.PlayNoviceCameraAnim(aniName);
            }
        }

        public static string GetLang(string langKey)
        {
            return GameMessage.GetLang(langKey);
        }

        //创建Actor
        public static long CreatActor(int _heroID, float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            // Returns the InstId of the created actor, or 0 when no novice stage is active, so
            // callers must read 0 as "nothing created".
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                return novice.CreatActor(_heroID, _pos, _rot).InstId;
            }
            return 0;
        }

        //处理Actor显示顺序
        public static void DoActorShow(string _content, bool _value, float _waitTime)
        {
            // The three arguments are passed to the stage unchanged; this wrapper does not
            // interpret the content string.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.DoActorShow(_content, _value, _waitTime);
            }
        }

        //播放消息提示
        public static void GameMessageTip(string _content)
        {
            // Uses the three-argument TipsMessage with the fixed values 200 and 1, unlike the
            // TipsMessage wrapper further down, which passes only the text.
            GameMessage.TipsMessage(_content, 200, 1);
        }

        //创建MainActor
        public static long CreatMainActor(int _heroID, float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            // Unlike CreatActor, the stage already returns a long here, and that value is passed
            // back as is.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                return novice.CreatMainActor(_heroID, _pos, _rot);
            }
            return 0;
        }

        //文字提示
        public static void ShowStory(string _content, bool _isDoNext)
        {
            // The flag is forwarded unchanged; this wrapper does not advance the script itself.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.ShowStory(_content, _isDoNext);
            }
        }

        //创建怪物
        public static long CreatMob(int _mobID, float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z, bool _isAI)
        {
            // Same guard and vector building as CreatActor, with the AI flag passed through;
            // returns 0 outside a novice stage.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                return novice.CreatMob(_mobID, _pos, _rot, _isAI);
            }
            return 0;
        }

		//创建Actor_无战斗
		public static long CreatOtherActor(int _heroID, float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
		{
			// Same shape as CreatActor, but the stage's CreatOtherActor result is returned
			// directly.
			NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
			if (novice != null)
			{
				Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
				Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
				return novice.CreatOtherActor(_heroID, _pos, _rot);
			}
			return 0;
		}

        //引导激活界面英雄头像位
        public static void ActiveHeroHeadIconButton()
        {
            // Takes no arguments; outside a novice stage the call has no effect.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.ActiveHeroHeadIconButton();
            }
        }

        //引导 激活技能按钮
        public static void ActiveSkillButton(string _content)
        {
            // Parses a comma-separated list of integers, e.g. "1,0,1" becomes [1, 0, 1]. An empty
            // string or a non-numeric entry makes int.Parse throw, and a null string throws too;
            // the parsing runs only inside the guard, so bad input outside a novice stage causes
            // no error.
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                List<int> _state = new List<int>();
                string[] stateArr = _content.Split(',');
                for (int i = 0; i < stateArr.Length; i++)
                {
                    _state.Add(int.Parse(stateArr[i]));
                }
                novice.ActiveSkillButton(_state);
            }
        }

        /// <summary>
        /// StartGuild and StopGuild take the same guide id and forward it unchanged.
        /// </summary>
        public static void StartGuild(int _guildId)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartGuild(_guildId);
            }
        }

        public static void StopGuild(int _guildId)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StopGuild(_guildId);
            }
        }

        /// <summary>
        /// StartJoyGuild and StopJoyGuild form a start/stop pair with no arguments.
        /// </summary>
        public static void StartJoyGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartJoyGuild();
            }
        }

        public static void StopJoyGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StopJoyGuild();
            }
        }

        public static void StartCommonAttackGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartCommonAttackGuild();
            }
        }

        public static void StartRageSkillGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartRageSkillGuild();
            }
        }

        /// <summary>
        /// The flag is forwarded as is; the stage decides what it selects.
        /// </summary>
        public static void StartHeroHeadIconGuild(bool _isSecondHero)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartHeroHeadIconGuild(_isSecondHero);
            }
        }

        /// <summary>
        /// Only a position is built here; no rotation is passed.
        /// </summary>
        public static void DoVictory(float _posX, float _posY, float _posZ)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_posX, _posY, _posZ);
                novice.DoVictory(_pos);
            }
        }

        /// <summary>
        /// Forwards with no arguments; outside a novice stage it does nothing.
        /// </summary>
        public static void AddTeamSkillEnergyToFull()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.AddTeamSkillEnergyToFull();
            }
        }

        public static void StartTeamSkillGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartTeamSkillGuild();
            }
        }

        /// <summary>
        /// Takes an actor instance id, such as the ids returned by CreatActor or CreatMob, plus a
        /// skill id.
        /// </summary>
        public static void ActorCasterSkill(long _instId, int _skillId)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.ActorCasterSkill(_instId, _skillId);
            }
        }

        /// <summary>
        /// The instance id and duration go to the stage unchanged.
        /// </summary>
        public static void MoveCameraToActorWithTime(long _instId, float time)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.MoveCameraToActorWithTime(_instId, time);
            }
        }

        /// <summary>
        /// Builds position and rotation vectors from the six floats, like the creation wrappers,
        /// but returns nothing.
        /// </summary>
        public static void CreateCage(float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.CreateCage(_pos, _rot);
            }
        }

        /// <summary>
        /// Returns the stage's instance id, or 0 when no novice stage is active.
        /// </summary>
        public static long CreateHeroine(int _actorId)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                return novice.CreateHeroine(_actorId);
            }
            return 0;
        }

        public static void SaveHeroine()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.SaveHeroine();
            }
        }

        /// <summary>
        /// The wait time is forwarded unchanged; this wrapper does no timing itself.
        /// </summary>
        public static void DoNextWaitForTime(float _time)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.DoNextWaitForTime(_time);
            }
        }

        public static void PlayAirShipShowAnim(float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.PlayAirShipShowAnim(_pos, _rot);
            }
        }

        public static void EndNoviceGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.EndNoviceGuild();
            }
        }

        /// <summary>
        /// OpenDoor and CloseDoor take the same door id and forward it unchanged.
        /// </summary>
        public static void OpenDoor(int _doorId)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.OpenDoor(_doorId);
            }
        }

        public static void CloseDoor(int _doorId)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.CloseDoor(_doorId);
            }
        }

        public static void KillAllMob()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.KillAllMob();
            }
        }

        /// <summary>
        /// The flag is forwarded unchanged to the stage.
        /// </summary>
        public static void SetDoNextInMobDeath(bool _value)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.SetDoNextInMobDeath(_value);
            }
        }

        /// <summary>
        /// CreateTeamMob1 and CreateTeamMob2 take no arguments; any layout comes from the stage.
        /// </summary>
        public static void CreateTeamMob1()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.CreateTeamMob1();
            }
        }

        public static void CreateTeamMob2()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.CreateTeamMob2();
            }
        }

        public static void OpenCreateNameWindow()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.OpenCreateNameWindow();
            }
        }

        /// <summary>
        /// Same guard and vector building as the other placement wrappers.
        /// </summary>
        public static void CreateMob260(float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.CreateMob260(_pos, _rot);
            }
        }

        /// <summary>
        /// Takes a hero id and placement; HideSelectHeroAnimation further down is the matching hide
        /// call.
        /// </summary>
        public static void PlaySelectHeroAnimation(int _heroId, float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.PlaySelectHeroAnimation(_heroId, _pos, _rot);
            }
        }

        /// <summary>
        /// SetAllActorActive and SetAllActorAi both forward one flag to the stage.
        /// </summary>
        public static void SetAllActorActive(bool _value)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.SetAllActorActive(_value);
            }
        }

        public static void SetAllActorAi(bool _value)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.SetAllActorAi(_value);
            }
        }

        /// <summary>
        /// Builds only a target position; the actor is chosen by instance id.
        /// </summary>
        public static void DoActorMoveTo(long _instId, float _pos_x, float _pos_y, float _pos_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                novice.DoActorMoveTo(_instId, _pos);
            }
        }
    
        public static void OpenBattleWinAndJoy()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.OpenBattleWinAndJoy();
            }
        }

        public static void HideSelectHeroAnimation()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.HideSelectHeroAnimation();
            }
        }

        public static void PlayAirShipLeaveAnim()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.PlayAirShipLeaveAnim();
            }
        }

        /// <summary>
        /// PlaySceneBreak1104 and PlaySceneBreak1105 are separate no-argument forwards.
        /// </summary>
        public static void PlaySceneBreak1104()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.PlaySceneBreak1104();
            }
        }

        public static void PlaySceneBreak1105()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.PlaySceneBreak1105();
            }
        }

        /// <summary>
        /// StartMoba1Guild and StartMoba2Guild are separate no-argument forwards.
        /// </summary>
        public static void StartMoba1Guild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartMoba1Guild();
            }
        }

        public static void StartMoba2Guild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartMoba2Guild();
            }
        }

        public static void StartSpecialSkillGuild()
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.StartSpecialSkillGuild();
            }
        }

        /// <summary>
        /// The three "_rot" floats go into a vector named _forward and are handed on as that, not
        /// turned into a rotation as in the placement wrappers.
        /// </summary>
        public static void DoActorHurt(long _instId, float _rot_x, float _rot_y, float _rot_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _forward = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.DoActorHurt(_instId, _forward);
            }
        }

        /// <summary>
        /// Forwards to the stage method named DO_TimeSlow; duration and amount are passed
        /// unchanged.
        /// </summary>
        public static void DoTimeSlow(float _duration, float _amount)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.DO_TimeSlow(_duration, _amount);
            }
        }

        /// <summary>
        /// Same argument shape as DoTimeSlow, forwarded to DoRadialBlur.
        /// </summary>
        public static void DoRadialBlur(float _duration, float _amount)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.DoRadialBlur(_duration, _amount);
            }
        }

        /// <summary>
        /// Same vector building as PlayAirShipShowAnim, forwarded to the move animation.
        /// </summary>
        public static void PlayAirShipMoveAnim(float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.PlayAirShipMoveAnim(_pos, _rot);
            }
        }

        /// <summary>
        /// The shake is chosen by name; the name is passed through unchanged.
        /// </summary>
        public static void PlayCameraShake(string _name)
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                novice.PlayCameraShake(_name);
            }
        }

        /// <summary>
        /// When the caller leaves out the clip name, "SpecialShow" is used.
        /// </summary>
        public static void CreateMobWithSpecialShow(int _actorId, float _pos_x, float _pos_y, float _pos_z, float _rot_x, float _rot_y, float _rot_z, float _protectTime, string _animClipName = "SpecialShow")
        {
            NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
            if (novice != null)
            {
                Vector3 _pos = new Vector3(_pos_x, _pos_y, _pos_z);
                Vector3 _rot = new Vector3(_rot_x, _rot_y, _rot_z);
                novice.CreateMobWithSpecialShow(_actorId, _pos, _rot, _protectTime, _animClipName);
            }
        }
           
#endregion

        //开启道具长按 参数：道具ID
    public static void OpenPressTips(int _itemId)
    {
        // OpenPressTips and ClosePressTips forward to GameMessage; this class keeps no record of
        // whether tips are open.
        GameMessage.OpenPressTips(_itemId);
    }
   
    public static void ClosePressTips()
    {
        GameMessage.ClosePressTips();
    }

    public static int GetVipUpCountDownTime()
    {
        // Reads the value that ReSetVipCountDown writes.
        return Singleton<CharacterMgr>.Instance.VipUpCountDown;
    }

    public static void SendVipBuyGift(int _level)
    {
        Singleton<ItemManager>.Instance.GetVipBuyGift(_level);
    }

    /// <summary>
    /// When omitted, the title defaults to an empty string and isPurchase to false, and both are
    /// forwarded with the rest.
    /// </summary>
    public static void ConfirmCancelBox(string _content, string _cancel, string _ensure, LuaFunction _cancelEvent, LuaFunction _ensureEvent, string title = "" , bool isPurchase = false)
    {
        GameMessage.ConfirmCancelBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title,isPurchase);
    }

    /// <summary>
    /// Returns an empty string for an unknown id; otherwise the item name key run through GetLang.
    /// </summary>
    public static string GetItemName(int id)
    {
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(id);
        if (refUniformItem == null)
        {
            return string.Empty;
        }

        string nameLang = GameMessage.GetLang(refUniformItem.Name);
        return nameLang;
    }

    /// <summary>
    /// Unlike GetItemName there is no null check on the lookup, so callers must pass ids that exist
    /// in the item table.
    /// </summary>
    public static int GetItemType(int id)
    {
        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(id);
        int type = (int)refUniformItem.ItemType;
        return type;
    }

    public static bool GetBitwiseOperation(int bit_1, int bit_2)
    {
        // True when the two masks share at least one set bit: 6 & 3 = 2 gives true, 4 & 3 = 0
        // gives false.
        bool operation = ((bit_1 & bit_2) != 0 ? true : false);
        return operation;
    }

    /// <summary>
    /// Maps the hero id to its shard item id and returns how many of that item the player holds,
    /// not the item id.
    /// </summary>
    public static int GetItemIdFromHeroId(int heroId)
    {
        int itemId = RefCardShard.GetItemIdFromHeroId(heroId);
        int shardNum = GetItemNum(itemId);

        return shardNum;
    }

    public static int GetNeedNumFromHeroId(int heroId)
    {
        // The lookup result is read without a null check, so the hero id must exist in the star
        // table.
        RefHeroStar refStar = RefHeroStar.GetRefData(heroId);
        int needShard = refStar.needShard;
        return needShard;
    }

    public static int GetHeroStar(int actorId)
    {
        RefHeroStar refHeroStar = RefHeroStar.GetRefData(actorId);
        // Integer division drops the remainder: starLv 35 gives 3, and any starLv below 10 gives
        // 0.
        int starLevel = refHeroStar.starLv / 10;
        return starLevel;
    }

    public static void SetHeroStar(GameObject go, int starLevel)
    {
        // The GameObject must carry a StarLevelControl component; there is no check for it.
        StarLevelControl starLevelControl = go.GetComponent<StarLevelControl>();
        starLevelControl.SetStarLevel(starLevel);
    }

    public static int GetHeroIdForItemIdFormCard(int itemId)
    {
        // Reads the actor id from the card table, while GetHeroIdForItemId below reads it from the
        // shard table.
        RefCard refCard = RefCard.GetRefData(itemId);
        int actorID = refCard.ActorID;
        return actorID;
    }

    public static int GetHeroIdForItemId(int itemId)
    {
        RefCardShard refShard = RefCardShard.GetRefdata(itemId);
        int heroId = refShard.ActorID;
        return heroId;
    }

    public static int GetItemNum(int id)
    {
        return Singleton<ItemManager>.Instance.GetItemNum(id);
    }

    public static string GetHeroName(int actorId)
    {
        // The hero's name key is localized through GetLang; the actor id must exist in RefActor.
        RefActor refActor = RefActor.GetRefData(actorId);
        string nameLang = GameMessage.GetLang(refActor.Name);
        return nameLang;
    }

    public static void SetHeroIconTypeForHeroId(GameObject go, string _iconPath, int heroId)
    {
        RefActor refActor = RefActor.GetRefData(heroId);
        Image roleTypeICon = UGUITool.GetChildControl<Image>(go, _iconPath);
        // The attribute type is treated as 1-based: value 1 selects index 0 of the key set, and a
        // value of 0 would index -1 and throw.
        RefIcon.SetSprite(roleTypeICon, Constant.HeroPrimaryAttributeKeySet[(int)refActor.PrimaryAttrType - 1]);
    }

    public static void SetSpriteForItemType(GameObject go, string _iconPath, int _starLevel)
    {
        Image roleStarLevel = UGUITool.GetChildControl<Image>(go, _iconPath);
        // The star level is also 1-based: level 1 selects index 0, and level 0 would throw.
        RefIcon.SetSprite(roleStarLevel, Constant.HeroStarKeySet[_starLevel - 1]);
    }

    /// <summary>
    /// Loads the actor prefab by model id, spawns it at the origin, strips its gameplay components,
    /// and places it in the "RobBattle" display rig, creating that rig from Resources when the
    /// scene has none. Returns the RobBattleActor after Exhibition has run.
    /// </summary>
    public static RobBattleActor CreateHero(int actorId)
    {
        RefActor refActor = RefActor.GetRefData(actorId);
        GameObject hero_prefab = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId);
        GameObject mainHero = GameObject.Instantiate(hero_prefab, Vector3.zero, Quaternion.identity) as GameObject;
        // Runs before AddMissingComponent and SetActive, so the gameplay components are already
        // queued for destruction when the object becomes active.
        hideActor(mainHero, refActor.ModelId);
        RobBattleActor actor = UGUITool.AddMissingComponent<RobBattleActor>(mainHero);
        mainHero.SetActive(true);
        GameObject robBattle = GameObject.Find("RobBattle");
        // Unity's bool conversion is false for both a missing and a destroyed object, so either
        // case loads a new rig.
        if (!robBattle)
        {
            GameObject prefab = Resources.Load("Camera/RobBattle") as GameObject;
            robBattle = GameObject.Instantiate(prefab) as GameObject;
            // Renaming drops the "(Clone)" suffix Instantiate adds, so the GameObject.Find above
            // finds this rig next time instead of making another.
            robBattle.name = "RobBattle";
        }
        //挂点
        Transform parent = robBattle.transform.Find("Hero_Position").transform;
        
        // With the default SetParent the hero keeps its world position, the origin, so its local
        // position becomes relative to the Hero_Position anchor.
        mainHero.transform.SetParent(parent);
        robBattle.transform.Find("HeroCamera").GetComponent<Camera>().enabled = true;
        // Scale is the table value times 0.025: HeroInfoWinActorScale 40 gives a uniform local
        // scale of 1.0.
        mainHero.transform.localScale = Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f);

        actor.Exhibition(actorId);
        return actor;
    }

    /// <summary>
    /// Turns a spawned actor into a display-only model: the materials switch to the GUI type, then
    /// the combat, AI, effect, input, movement and animator state-machine components are destroyed
    /// if present. The Actor component is required; the others are optional.
    /// </summary>
    private static void hideActor(GameObject heroGo, int modelId)
    {
        ActorAttackedDeal actorAttackedScp = heroGo.GetComponent<ActorAttackedDeal>();
        ControledActorAI scpAi = heroGo.GetComponent<ControledActorAI>();
        Actor actor = heroGo.GetComponent<Actor>();
        SFXEventHelper scpSfx = heroGo.GetComponent<SFXEventHelper>();
        PlayerActionCtrl ctrl = heroGo.GetComponent<PlayerActionCtrl>();
        PF.MovingObject move = heroGo.GetComponent<PF.MovingObject>();
        AnimatorFSM animFSM = heroGo.GetComponent<AnimatorFSM>();

        actor.SwitchMatByType(ActorMatType.GUI, modelId);
        if (actorAttackedScp != null)
        {
            // Object.Destroy is deferred to the end of the frame, so these components still exist
            // for the rest of the current frame.
            UnityEngine.Object.Destroy(actorAttackedScp);
        }
        if (scpAi != null)
        {
            UnityEngine.Object.Destroy(scpAi);
        }
        if (scpSfx != null)
        {
            UnityEngine.Object.Destroy(scpSfx);
        }
        if (ctrl != null)
        {
            UnityEngine.Object.Destroy(ctrl);
        }
        if (move != null)
        {
            UnityEngine.Object.Destroy(move);
        }
        if (animFSM != null)
        {
            UnityEngine.Object.Destroy(animFSM);
        }
    }

    /// <summary>
    /// Needs a "HeroExhibition" object in the scene with UI_Model_Stage, HeroCamera and
    /// Hero_Position children. The same actor id is used for both the model load and the RefActor
    /// lookup. The returned GameObject is what UnInitializeActivityEnergyReceive expects.
    /// </summary>
    public static GameObject InitializeActivityEnergyReceive()
    {
        GameObject go = GameObject.Find("HeroExhibition");
        Transform stageGo = go.transform.Find("UI_Model_Stage");
		// Hides the stage model; the matching teardown below does not turn it back on.
		stageGo.gameObject.SetActive(false);
        Camera cameraGo = UGUITool.GetChildControl<Camera>(go, "HeroCamera");
        Transform heroPosGo = go.transform.Find("Hero_Position");
        cameraGo.enabled = true;
        //角色
        GameObject heroGo = GameObject.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Actor(122)) as GameObject;
        heroGo.SetActive(true);
        Actor actor = heroGo.GetComponent<Actor>();
        RefActor mainActorRef = RefActor.GetRefData(122);
        if (actor)
        {
            // Runs only when the spawned object has an Actor, using the in-game material type
            // rather than the GUI type used by hideActor.
            actor.Exhibition(true, mainActorRef, ActorMatType.InGame);
        }
        heroGo.transform.SetParent(heroPosGo);
        // The offset is local to Hero_Position, but the rotation is set in world space, so the
        // model faces world forward whatever the anchor's rotation.
        heroGo.transform.localPosition = new Vector3(-0.5f, 0, 1f);
        heroGo.transform.localScale = Vector3.one;
        heroGo.transform.rotation = Quaternion.identity;

        // Passes one name array of each kind to ChangeAnimationClip for the same actor id.
        Actor.ChangeAnimationClip(actor.Animator, 122, new string[] { "NoneShow" }, new string[] { "Victory_1" });
		return heroGo;
    }

	/// <summary>
	/// Does nothing when the object has no Animator; otherwise the state plays on its default
	/// layer.
	/// </summary>
	public static void PlayAnimatorState(GameObject go, string stateName)
	{
		Animator animator = go.GetComponent<Animator>();
		if (animator)
		{
			animator.Play(stateName);
		}
	}

    /// <summary>
    /// Disables the exhibition camera enabled during initialization and destroys the passed model;
    /// it looks up "HeroExhibition" again rather than keeping a reference.
    /// </summary>
    public static void UnInitializeActivityEnergyReceive(GameObject go)
    {
        GameObject roomGo = GameObject.Find("HeroExhibition");
        Camera cameraGo = UGUITool.GetChildControl<Camera>(roomGo, "HeroCamera");
        cameraGo.enabled = false;
        GameObject.Destroy(go);
    }

    //将子节点设置到新的父节点
    public static void SetParentEx(Transform _child)
    {
        // Moves the child under the 3D UI root's normal canvas. The caller must keep the original
        // parent to hand back to RestParentEx, since nothing here records it.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, _child);
    }

    //子节点还原原来的父节点
    public static void RestParentEx(Transform _parent, Transform _child)
    {
        // Reverses SetParentEx by moving the child back under the parent the caller saved.
        UGUITool.SetParentEx(_parent, _child);
    }

    //开启签到主界面气泡提示
    public static void OpenMainSignNotify()
    {
        // Acts only once: the first call sets both flags, and from then on IsOpenDaiySignEdFlag
        // stays true, so later calls change nothing.
        if (!MainStage.IsOpenDaiySignEdFlag)
        {
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            MainStage.OpenDaiySignFlag = true;
            MainStage.IsOpenDaiySignEdFlag = true;
        }
    }

    public static void CreateActivityBubble()
    {
        // The bubble message is sent only when the activity controller has been created, but the
        // red-dot value is set to true in either case.
        if(ActivityController.isCreate)
        {
            WinMsg.SendMsg(WinMsgType.IsCreateActivityBubble, true);
        }
        ActivityController.isRed.Value = true;
    }

    public static void DestoryActivityBubble()
    {
        // Sends the same message type as CreateActivityBubble with false and leaves
        // ActivityController.isRed unchanged.
        WinMsg.SendMsg(WinMsgType.IsCreateActivityBubble, false);
    }

    public static void ShowBubble()
    {
        // ShowBubble and HideBubble toggle the main-city bubbles and building names together.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowBuildingName();
    }

    public static void HideBubble()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideMainCityBubble();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.HideBuildingName();
    }

    public static void AddLongPressEventAndClick(GameObject go, float delayTime, LuaFunction luaClickEvent, LuaFunction luaStartEvent, LuaFunction luaEndEvent,int ItemId)
    {
        // Returns without wiring anything when the object or either of the start and end callbacks
        // is null; the click callback is not part of this check.
        if (go == null || luaStartEvent == null || luaEndEvent == null)
            return;
        // AddMissingComponent reuses an existing LongClickOrClick, so calling again sets the press
        // events on the same component. Click passes the GameObject to Lua, press start passes the
        // item id, and press end passes nothing.
        UGUITool.AddMissingComponent<LongClickOrClick>(go).SetPressEvent(delayTime, ()=> {
            luaClickEvent.Call(go);
        }, ()=>{
            luaStartEvent.Call(ItemId);
        }, () =>
        {
            luaEndEvent.Call();
        });
    }

    /// <summary>
    /// 1 turns the switch on, 2 turns it off, 3 sets the flag; any other value changes nothing.
    /// </summary>
    public static void OpenServerActivityState(int _state)
    {
        if (_state == 1)
        {
            Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Value = true;
        }
        if (_state == 2)
        {
            Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Value = false;
        }
        if (_state == 3)
        {
            Singleton<CharacterMgr>.Instance.OpenServiceFlag.Value = true;
        }
    }

    /// <summary>
    /// The value is always stored, but the countdown starts only for a positive time; 0 or a
    /// negative value just overwrites the stored value.
    /// </summary>
    public static void ReSetVipCountDown(int _time)
    {
        Singleton<CharacterMgr>.Instance.VipUpCountDown = _time;
        if (_time > 0)
        {
            Singleton<CharacterMgr>.Instance.StartVipUpCountDown();
        }
    }

    public static void OpenGeneralRuleWin(int _id)
    {
        GameMessage.OpenGeneralRuleWin(_id);
    }

    /// <summary>
    /// Returns the icon name and the localized level text joined by a colon, e.g. icon "v3" with
    /// text "VIP 3" gives "v3:VIP 3"; the localized part may contain colons too, so split on the
    /// first one.
    /// </summary>
    public static string GetVipIconAndTextForVipLevel(int vipLevel)
    {
        RefVip refVip = RefVip.GetRefData(vipLevel);
        return refVip.vipIcon + ":" + GameMessage.GetLang(refVip.vipLevelKey);
    }

    /// <summary>
    /// Shows the backpack-full tip as a side effect when the limit is exceeded, so callers should
    /// not show their own.
    /// </summary>
    public static bool IsMoreThanItemStackCountLimit()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return true;
        }
        return false;
    }

	/// <summary>
	/// Returns whatever id string the platform manager gives for the type.
	/// </summary>
	public static string PurchasedItems(int type)
	{
		string idStr = Singleton<ThirdPlatformManager>.Instance.PurchasedItems(type);
		return idStr;
	}

	public static string GetThirdPlatformName()
	{
		string platformName = Singleton<ThirdPlatformManager>.Instance.GetThirdPlatformName();
		return platformName;
	}

	/// <summary>
	/// Step 1 carries the device fields: memory, CPU info and device name. Other steps send the
	/// same keys with empty values, so the server always gets the same field set.
	/// </summary>
	public static void SendNoviceStageStepToPHP(string _PHPURL, int _step)
	{
		CatDebugger.LogWarning(string.Format("NoviceStage Send TO PHP Step {0}",_step));
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        data.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
		data.Add("serverID", ThirdPlatformConfig.ServerID.ToString());
		data.Add("uid",ThirdPlatformConfig.AccountID.ToString());
		data.Add("step",_step.ToString());
		if (_step == 1)
		{
			//手机运行内存
			data.Add("runMemory", Singleton<ThirdPlatformManager>.Instance.GetRunMemory().ToString());
			//cpu参数
			data.Add("CPUInfo", Singleton<ThirdPlatformManager>.Instance.GetCPUInfo());
            data.Add("DeviceName", Singleton<ThirdPlatformConfig>.Instance.AndroidDeviceName);
		}
		else
		{
			//手机运行内存
			data.Add("runMemory", string.Empty);
			//cpu参数
			data.Add("CPUInfo", string.Empty);
            data.Add("DeviceName", string.Empty);
		}

		//手机系统事件
		Int32 iSecs = 0;
		// The epoch is converted to local time and compared with the local clock, so the
		// difference is seconds since the Unix epoch; the cast keeps it in an int.
		DateTime midae = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		iSecs = (int)(DateTime.Now - midae).TotalSeconds;
		data.Add("SystemTime", iSecs.ToString());

		// The request is run as a coroutine with no callback, so the result is not reported back
		// here.
		CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(_PHPURL, data,1));
	}

	public static string GetPHPURL()
	{
		return Singleton<ThirdPlatformManager>.Instance.GetPHPURL();	
	}

    public static void TryAddEscapeHandler(IEscapeClickHandler _handler)
    {
        Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(_handler);    
    }

    public static void OpenWaitWin(bool _openWaitingWin)
    {
        Session.OpenWaitWin(_openWaitingWin);
    }

    public static void TipsMessage(string _content)
    {
        GameMessage.TipsMessage(_content);
    }

    public static void ShowGuidanceArrow(int _index)
    {
        NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (novice != null)
        {
            novice.ShowGuidanceArrow(_index);
        }
    }

    public static void HideGuidanceArrow()
    {
        NoviceStage novice = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (novice != null)
        {
            novice.HideGuidanceArrow();
        }
    }

    public static void PlayUIEffect(GameObject _go, string _effectName, float _scale, bool _modifyParent)
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(_go, _effectName, _scale, _modifyParent, WindowType.Flag, 0);
    }

    public static void StopUIEffect(GameObject _go)
    {
        Singleton<SFXPlay>.Instance.Stop(_go);
    }

	/// <summary>
	/// The URL is the version-request base plus the notice suffix; the callback receives a success
	/// flag and the response text.
	/// </summary>
	public static void SendNoticeRequestToPHP(Action<bool,string> _callBack)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("type", "502");
        data.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        data.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
		data.Add("serverID", ThirdPlatformConfig.ServerID.ToString());
		
		CoDelegator.Coroutine(
			Singleton<PHPDataCommMgr>.Instance.RequestDataForHttpPost(ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL + ThirdPlatformConfig.ThirdPlatform_NoticeRequestPEnd, data, 3, _callBack));
	}

	/// <summary>
	/// On success, strips the first and last characters when there are at least two: "[abc]"
	/// becomes "abc", and "[]" becomes empty and is reported as a failure. A one-character response
	/// is passed on unchanged.
	/// </summary>
	public static void NoticeContentCallBack(bool _isOk, string _content)
	{
		if (_isOk)
		{
			if (!string.IsNullOrEmpty(_content) && _content.Length >= 2)
			{
				_content = _content.Substring(1, _content.Length - 2);
			}
			if (!string.IsNullOrEmpty(_content))
			{
				// The content goes to the Lua notice controller together with the PHP id of the
				// currently selected language.
				RefLanguageType itemRef = RefLanguageType.GetRefData(LanguageSelectedWin.currentLanguageType);
		        Util.CallMethod("ActivityNoticeController", "GetDataCallBack", _content,itemRef.phpId);
			}
			else
			{
				Util.CallMethod("ActivityNoticeController", "GetDataCallBackFail");
			}
		}
		else
		{
			Util.CallMethod("ActivityNoticeController", "GetDataCallBackFail");
		}
	}

    /// <summary>
    /// Wires the notice request to NoticeContentCallBack, so the result ends up in the Lua notice
    /// controller.
    /// </summary>
    public static void GetNoticeContent()
    {
        SendNoticeRequestToPHP(NoticeContentCallBack);
    }

	/// <summary>
	/// Maps steps 1 to 11 onto StringBuild ids 18 to 28, that is step + 17: step 4 sends id 21. Any
	/// other step sends nothing.
	/// </summary>
	public static void SendNoviceStageStepToSdk(int _step)
	{
		int step = _step;
		switch (step)
		{
			case 1:
				Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(18));
                break;

            case 2:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(19));
                break;

            case 3:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(20));
                break;

            case 4:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(21));
                break;

            case 5:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(22));
                break;

            case 6:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(23));
                break;

            case 7:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(24));
                break;

            case 8:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(25));
                break;

            case 9:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(26));
                break;

            case 10:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(27));
                break;

            case 11:
                Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(28));
                break;
		}
	}

	/// <summary>
	/// Each lambda captures the controller name and calls that Lua controller's CrossBottom or
	/// CrossTop with the item index and its RectTransform when the view reports a crossing.
	/// </summary>
	public static void InitScrollRect(string luaControllerName, int cout, SimpleInfiniteScrollRect view)
	{
		Action<int, RectTransform> CrossBottom = (index, transform) =>
		{
			Util.CallMethod(luaControllerName, "CrossBottom", index, transform);
		};

		Action<int, RectTransform> CrossTop = (index, transform) =>
		{
			Util.CallMethod(luaControllerName, "CrossTop", index, transform);
		};

		view.Init(cout, CrossBottom, CrossTop);
	}

	/// <summary>
	/// The fixed-arity overloads call ToString on each argument first, so a null argument throws
	/// NullReferenceException; the params overload below passes the objects to string.Format
	/// unchanged.
	/// </summary>
	public static string StringFormat(string _content, object arg0)
	{
        return string.Format(_content, arg0.ToString());
	}

	public static string StringFormat(string _content, object arg0, object arg1)
	{
        return string.Format(_content, arg0.ToString(), arg1.ToString());
	}

	public static string StringFormat(string _content, object arg0, object arg1, object arg2)
	{
        return string.Format(_content, arg0.ToString(), arg1.ToString(), arg2.ToString());
	}

	public static string StringFormat(string _content, object arg0, object arg1, object arg2, object arg3)
	{
        return string.Format(_content, arg0.ToString(), arg1.ToString(), arg2.ToString(), arg3.ToString());
	}

    /// <summary>
    /// C# calls with one to four extra arguments bind to the fixed overloads above; this one takes
    /// the rest.
    /// </summary>
    public static string StringFormat(string _content, params object[] param)
    {
        return string.Format(_content, param);
    }

	/// <summary>
	/// Casts the int to ActivityMissionType and jumps to the matching screen. isClose starts true
	/// and is overwritten only by the Goto calls that return a bool, so an unknown type still
	/// closes the activity without navigating. heroId is used only for HeroTry.
	/// </summary>
	public static void GoMissionForType(int type ,int heroId)
	{
		ActivityMissionType missionType = (ActivityMissionType)type; 
		bool isClose = true;
		switch (missionType)
		{
			case ActivityMissionType.NormalLevel:
			QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Normal);
			break;
			case ActivityMissionType.EliteLevel:
            isClose = QuicklySkipProcessor.GotoSinglePlayerChallenge(NormalOrElite.Elite);
			break;
			case ActivityMissionType.HeroTry:
			QuicklySkipProcessor.GotoHeroPlay(heroId);
			break;
			case ActivityMissionType.EquipUpgrade:
            isClose = QuicklySkipProcessor.GotoHeroEquipStrengthen();
			break;
			case ActivityMissionType.HeroBreak:
            isClose = QuicklySkipProcessor.GotoHeroTrain();
			break;
			case ActivityMissionType.PyxUpgrade:
            isClose = QuicklySkipProcessor.GotoHeroEquipPyxUpgrade();
			break;
			case ActivityMissionType.UgcCardUpgrade:
			QuicklySkipProcessor.GotoUGCCultivateCardLevelUp();
			break;
			case ActivityMissionType.Boss:
			QuicklySkipProcessor.GotoBossInvade();
			break;
			case ActivityMissionType.Arena:
            isClose = QuicklySkipProcessor.GotoAsyncArea();
			break;
			case ActivityMissionType.Trial:
            isClose = QuicklySkipProcessor.GotoTrial();
			break;
			case ActivityMissionType.Tower:
            isClose = QuicklySkipProcessor.GotoTower();
			break;
			case ActivityMissionType.UgcChallenge:
            isClose = QuicklySkipProcessor.GotoUGCOverLook();
			break;
			case ActivityMissionType.DuelWin:
            isClose = QuicklySkipProcessor.GotoDuelist();
			break;
			// Both summon mission types go to the same draw screen.
			case ActivityMissionType.DiamondSummon:
			case ActivityMissionType.SummonScore:
			QuicklySkipProcessor.GotoLuckDraw();
			break;
			case ActivityMissionType.PyxCompound:
            isClose = QuicklySkipProcessor.GotoRob();
			break;
			case ActivityMissionType.EquipCompound:
            isClose = QuicklySkipProcessor.GotoSmelterViewWin(SmelterOpenType.CombineWin);
			break;
		}

		if (isClose)
		{
			// Closes the activity through the Lua controller after a jump that did not return
			// false.
			Util.CallMethod("ActivityController", "OnClose");
		}
	}

	/// <summary>
	/// Both lists are semicolon-separated integers, e.g. "1;2;3" and "5;5;5" give [1,2,3] and
	/// [5,5,5]. Nothing checks that the two lists have the same length, an empty entry makes
	/// int.Parse throw, and nothing happens if the window is not open.
	/// </summary>
	public static void SetActivityFlashSalesData(string _idList, string _numList)
	{
		ActivityFlashSalesWin win = Singleton<UIWindowController>.Instance.GetWindow<ActivityFlashSalesWin>("ActivityFlashSalesWin");
		if (win != null)
		{
			string[] idList = _idList.Split(';');
			string[] numList = _numList.Split(';');
			List<int> listId = new List<int>();
			List<int> listNum = new List<int>();
			for (int i = 0; i < idList.Length; i++)
			{
				listId.Add(int.Parse(idList[i]));
			}
			for (int i = 0; i < numList.Length; i++)
			{
				listNum.Add(int.Parse(numList[i]));
			}
			win.SetData(listId, listNum);
		}
	}

	public static void NotifyNewHero(string str)
	{
		// A null string clears the notification flag but leaves the last NewHeroTime in place; any
		// non-null string, even an empty one, sets the flag.
		if (str == null)
		{
			MainStage.IsNotifyNewHero = false;
		}
		else
		{
			MainStage.IsNotifyNewHero = true;
			MainStage.NewHeroTime = str;
		}
	}

	/// <summary>
	/// Returns an empty string when the platform has no data for the id.
	/// </summary>
	public static string GetPurchasedItemAppGoodId(int _id)
	{
		PurchasedItemData data = Singleton<ThirdPlatformManager>.Instance.GetPurchasedItemData(_id);
		if (data != null)
		{
			return data.AppGoodId;
		}
		return string.Empty;
	}
    
	/// <summary>
	/// Returns the price string as the platform gives it, or an empty string when there is no data
	/// for the id.
	/// </summary>
	public static string GetPurchasedItemPrice(int _id)
	{
		PurchasedItemData data = Singleton<ThirdPlatformManager>.Instance.GetPurchasedItemData(_id);
		if (data != null)
		{
			return data.price;
		}
		return string.Empty;
	}

	/// <summary>
	/// Same result as GetItemName: an empty string for an unknown id, otherwise the localized name.
	/// </summary>
	public static string GetUniformitemName(int _itamId)
	{
		string itemName = string.Empty;
		RefUniformItem itemRef = RefUniformItem.GetRefdata(_itamId);
		if (itemRef != null)
		{
			itemName = GameMessage.GetLang(itemRef.Name);
		}
		return itemName;
	}

	public static void SendGuidanceStepToSdk(int _id)
	{

		// Builds the statistic from StringBuild id 16, the same ";_;_;" separator used by
		// SendProtocolToPhpServer, and the guidance id.
		Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(16, ";_;_;", _id));
	}
    #endregion 
    }
}
