/*
 * Holds the guild scene window's logic. Its one action forwards a building-tracing request to the
 * current dungeon stage when that stage is a GuildStage. The reconnect and dispose overrides only
 * call their base.
 */
using UnityEngine;

public class GuildSceneWinBiz : CatBizBase
{
	public GuildStage guildStage;

	protected override void OnAfterReconnected()
	{
		base.OnAfterReconnected();
	}

	protected override void OnDispose()
	{
		base.OnDispose();
	}

	public void TracingPosition(int buildingId, Vector3 position)
	{
		GuildStage guildStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as GuildStage;
		// `as` yields null for a stage of another type, and the Unity bool conversion is false
		// then, so the call is skipped.
		if ((bool)guildStage)
		{
			guildStage.StartTracingStand(buildingId, position);
		}
	}
}
