/*
 * Copies an invitee entry from the server into a client struct, casting the player id and power to
 * int and assigning the other fields as received.
 */
using UnityEngine;

// 魔王来袭-邀请人数据...
public struct BIInviteeData
{
	// 玩家Id
	public int PlayerId;
	// 玩家等级
	public int Level;
	// 玩家名称...
	public string PlayerName;
	// 玩家关系...
	public int Relation;
	// 头像id
	public int HeadIconId;
	// 玩家战力
	public int Power;
	// 构造被邀请人信息...
	public BIInviteeData(NetClient.BossInvitee2 _bossInviteeInfo)
	{
		PlayerId = (int)_bossInviteeInfo._player_id;
		Level = _bossInviteeInfo._level;
		PlayerName = _bossInviteeInfo._name;
		Power = (int)_bossInviteeInfo._power;
		Relation = _bossInviteeInfo._relation;
		HeadIconId = _bossInviteeInfo._icon;
	}
}
