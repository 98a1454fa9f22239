/*
 * Holds a boss's id, level and end time; both constructors turn a server seconds-left count into a
 * local end time based on DateTime.Now.
 */
using UnityEngine;
using System;

// 魔王来袭-Boss数据...
public struct BIData {
	// BOSSID
	public int BossId;
	// BOSS等级
	public int BossLevel;
	// boss结束时间...
	public DateTime EndTime;

	// NOTE 服务器给的是剩余时间，客户端计算出结束时间...
	public BIData(int _bossId, int _bossLevel, int _timeLeft)
	{
		BossId = _bossId;
		BossLevel = _bossLevel;
		// TimeSpan counts 100 ns ticks, so 10,000,000 ticks is one second; 90 seconds left puts
		// EndTime 900,000,000 ticks after now.
		EndTime = DateTime.Now + new TimeSpan(_timeLeft * 10000000L);
	}
	// 构造Boss触发数据...
	public BIData(NetClient.BossTriggerNotify _bossTriggerNotify)
	{
		BossId = _bossTriggerNotify._boss_id;
		BossLevel = _bossTriggerNotify._level;
		EndTime = DateTime.Now + new TimeSpan(_bossTriggerNotify._seconds_left * 10000000L);
	}

	// 重置Boss数据...
	public void Reset()
	{
		BossId = 0;
		BossLevel = 0;
		EndTime = DateTime.Now;
	}
}
