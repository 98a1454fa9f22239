using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules of the island's maps as the player meets them: where my traps may stand on my map, and what a trap and
// the clock do in a raid on Bran's.
[Collection("PlayerLoop")]
public class UGCMapTests
{
    // Map 1 at island level 1 opens the trap tiles of row 3, columns 2 to 4, and of row 4, column 2. Trap 2 is two
    // rows long: on row 3, column 4 its lower tile is not open yet and it is refused; on column 2 it is set and
    // covers the tile below, which then takes no trap 1. Trap 1 is set on columns 3 and 4, the two it may have. The
    // remove button's mode tears down the tapped trap 2 and gives its cost back; out of it, a third trap 1 is refused
    // on the freed tile, where trap 3 is set.
    [Fact]
    public void ATrapIsSetOnlyOnTilesOpenAndFreeForAllItCoversAndWithinItsCount()
    {
        GameRun.Start();
        try
        {
            Transform traps = UGCJobTests.OpenMyMap();
            GameObject trap1 = traps.GetChild(0).gameObject;
            GameObject trap2 = traps.GetChild(1).gameObject;
            UGCJobTests.Drag(trap2, new Vector2(640, 60), UGCJobTests.TileOnScreen(28));
            Assert.Empty(Object.FindObjectsOfType<UGCEditTrap>());
            UGCJobTests.Drag(trap2, new Vector2(640, 60), UGCJobTests.TileOnScreen(26));
            Assert.Equal("4/10", UGCJobTests.TrapCost());
            UGCJobTests.Drag(trap1, new Vector2(640, 60), UGCJobTests.TileOnScreen(34));
            Assert.Equal("4/10", UGCJobTests.TrapCost());
            UGCJobTests.Drag(trap1, new Vector2(640, 60), UGCJobTests.TileOnScreen(27));
            UGCJobTests.Drag(trap1, new Vector2(640, 60), UGCJobTests.TileOnScreen(28));
            Assert.Equal("10/10", UGCJobTests.TrapCost());

            GameRun.Click("UGCPlayerEditWin", "Go_Win/Btn_TrapRemove");
            GameRun.Tap(Object.FindObjectsOfType<UGCEditTrap>().Single(_trap => _trap.GridIndex == 26).gameObject);
            Assert.Equal("6/10", UGCJobTests.TrapCost());
            GameRun.Click("UGCPlayerEditWin", "Go_Win/Btn_TrapRemove");
            UGCJobTests.Drag(trap1, new Vector2(640, 60), UGCJobTests.TileOnScreen(26));
            Assert.Equal("6/10", UGCJobTests.TrapCost());
            UGCJobTests.Drag(traps.GetChild(2).gameObject, new Vector2(640, 60), UGCJobTests.TileOnScreen(26));
            Assert.Equal("7/10", UGCJobTests.TrapCost());
            Dictionary<int, UGCBuildingMapInfo.UGCBuildingBase> tiles = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetMyBattleMapInfo().GetAllBuildingDict();
            Assert.Equal(new[] { 301, 101, 101, 0 }, new[] { tiles[26].id, tiles[27].id, tiles[28].id, tiles[34].id });
            Assert.Equal(3, Object.FindObjectsOfType<UGCEditTrap>().Length);
        }
        finally
        {
            GameRun.End();
        }
    }

    // In the raid on Bran's map my stronghold's 1000 hp is raised by my team level 30 to 1300, his barrack's by his 10
    // to 1100. My hero, walked by the stick, fells his barrack with the attack button: his trap on row 3 wakes. Walked
    // back to 5 metres of it, outside its skill's 4, my hero is not hit; at 3 it is. Left there, the raid is lost when
    // its clock runs out: the failure window offers no restart, and its quit button takes me back to the island.
    [Fact]
    public void ATrapHitsOnlyAnAttackerWithinItsRangeAndTheRaidIsLostWhenTheClockRunsOut()
    {
        GameRun.Start();
        try
        {
            NewUGCBattleManager battle = UGCJobTests.EnterRaid();
            ActorPropertiesInfo stronghold = battle.attackHq.ActorCache.ActorData.Properties;
            Assert.Equal((1300, 1300), (stronghold.MaxHp.Value, stronghold.Hp.Value));
            Assert.Equal(1100, battle.defendHq.Barracks.Peek().ActorCache.ActorData.Properties.MaxHp.Value);
            Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            NewUGCBuilding trap = battle.defendHq.Traps.Single();
            WalkTo(hero, battle.defendHq.Barracks.Peek().Position, 3.5f);
            GameRun.Frames(900, () =>
            {
                GameRun.Click("BattleWin", "Go_HeroSkill/Btn_CommonAttack");
                return battle.defendHq.Barracks.Count == 0;
            });
            Assert.Empty(battle.defendHq.Barracks);

            WalkTo(hero, trap.Position, 5f);
            int hp = hero.ActorData.Properties.Hp.Value;
            GameRun.Frames(60, () => hero.ActorData.Properties.Hp.Value < hp);
            Assert.Equal(hp, hero.ActorData.Properties.Hp.Value);
            WalkTo(hero, trap.Position, 3f);
            GameRun.Frames(60, () => hero.ActorData.Properties.Hp.Value < hp);
            Assert.True(hero.ActorData.Properties.Hp.Value < hp);

            GameRun.Frames(6000, () => GameRun.IsOpen("BattleFailureWin"));
            Assert.True(GameRun.IsOpen("BattleFailureWin"));
            Assert.Equal(0f, battle.fightCountDownTime.Value);
            Assert.False(battle.IsAttackerWin);
            Assert.False(GameRun.Find("BattleFailureWin", "Go_BtnList/Btn_ReStart").gameObject.activeSelf);
            GameRun.Click("BattleFailureWin", "Go_BtnList/Btn_Quit");
            GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is MainStage && GameRun.IsOpen("UGCResourceWin"));
            Assert.Equal(MainStageAreaType.UGCOverLook, MainStageAreaConverter.CurrentMainStageArea);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The stick, a finger on the left half of the screen, pushed the way _to lies as the camera sees it until _hero
    // stands within _distance of it.
    static void WalkTo(Actor _hero, Vector3 _to, float _distance)
    {
        Transform camera = SingletonMonoBehaviour<PlayerInputListener>.Instance.cameraCtrl.cam.transform;
        Vector3 way = _to - _hero.Position;
        Vector3 forward = new Vector3(camera.forward.x, 0, camera.forward.z).normalized;
        Vector2 push = new Vector2(Vector3.Dot(way, camera.right), Vector3.Dot(way, forward)).normalized * 60;
        Input.PutDown(1, new Vector2(200, 200));
        GameRun.Frames(2, () => false);
        Input.Move(1, new Vector2(200, 200) + push);
        GameRun.Frames(300, () => Vector3.Distance(_hero.Position, _to) <= _distance);
        Input.Lift(1);
        GameRun.Frames(2, () => false);
        Assert.True(Vector3.Distance(_hero.Position, _to) <= _distance);
    }
}
