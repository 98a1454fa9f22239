using System;
using UnityEngine;
using Xunit;

// The device's screen and keys, through the game's jobs: a finger held and slid, the back key and
// the on-screen stick.
[Collection("World")]
public class DeviceTests
{
    // In the main city a finger held still on the screen takes the camera to pan, not turn (a
    // tremble of less than a point as it comes down is still held still): slid up it carries the
    // camera aside while it stays down, and once lifted the camera springs back.
    // Slid up at once, before the hold turns into a pan, the finger turns the camera: the view
    // tilts by the slide's height (100 points at 0.05 degrees each) and does not turn aside.
    [Fact]
    public void AFingerHeldInTheCityPansTheCameraWhileItSlidesAndSlidAtOnceTiltsIt()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
            Transform pivot = SingletonMonoBehaviour<HomeCameraMgr>.Instance.transform.Find("CameraPivot");
            Vector3 start = pivot.localPosition;
            Quaternion turn = pivot.localRotation;

            Input.PutDown(0, new Vector2(640, 200));
            GameRun.Frames(2, () => false);
            Input.Move(0, new Vector2(640.75f, 200));
            GameRun.Frames(28, () => false);
            Input.Move(0, new Vector2(640.75f, 400));
            GameRun.Frames(60, () => Vector3.Distance(pivot.localPosition, start) > 0.5f);
            Assert.True(Vector3.Distance(pivot.localPosition, start) > 0.5f);
            Assert.Equal(turn, pivot.localRotation);

            Input.Lift(0);
            GameRun.Frames(120, () => Vector3.Distance(pivot.localPosition, start) < 0.01f);
            Assert.True(Vector3.Distance(pivot.localPosition, start) < 0.01f);

            Vector3 angles = pivot.eulerAngles;
            Quaternion tilted = Quaternion.Euler(angles.x - 5f, angles.y, angles.z);
            Input.PutDown(0, new Vector2(640, 200));
            GameRun.Frames(2, () => false);
            Input.Move(0, new Vector2(640, 300));
            GameRun.Frames(60, () => Quaternion.Angle(pivot.rotation, tilted) < 0.05f);
            Assert.True(Quaternion.Angle(pivot.rotation, tilted) < 0.05f);
            Input.Lift(0);
            GameRun.Frames(2, () => false);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The unlock box of a building, which has no closing button, goes with the back key.
    [Fact]
    public void TheBackKeyClosesABuildingsUnlockBox()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
            GameRun.Tap(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform.Find(RefBuildingInfo.GetRefData((int)BuildingType.MysteryStore).Name).gameObject);
            DeviceTests.Until(() => GameRun.IsOpen("BuildingUnlockWin"));
            Input.PressKey(KeyCode.Escape);
            DeviceTests.Until(() => !GameRun.IsOpen("BuildingUnlockWin"));
            Assert.False(GameRun.IsOpen("BuildingUnlockWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // In the first stage, entered from the world map through its team edit, a finger put down on
    // the stick's half of the screen and slid straight up walks the hero, who faces that way
    // already, away from the camera while it stays down; lifted, the hero stops.
    [Fact]
    public void TheStickWalksTheHeroInAStage()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity();
            GameRun.Click("MainWin", "Go_ConvertButtonRight/Btn_ToWord");
            DeviceTests.Until(() => !SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress && GameObject.Find("Island_1") != null);
            GameRun.Tap(GameObject.Find("Island_1"));
            DeviceTests.Until(() => GameRun.IsOpen("ChapterMapWin") && GameObject.Find("Challenge_1") != null);
            GameRun.Tap(GameObject.Find("Challenge_1"));
            DeviceTests.Until(() => GameRun.IsOpen("StageInfoWin"));
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            // The team saved for stages already holds hero 1.
            DeviceTests.Until(() => GameRun.IsOpen("TeamEditWin"));
            GameRun.Click("TeamEditWin", "Btn_Start");
            if (GameRun.IsOpen("ConfirmCancelWin"))
            {
                GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            }
            DeviceTests.Until(() => Singleton<StageMgr>.Instance.Stage is SinglePlayerDungeonStage && !Singleton<StageMgr>.Instance.IsLoading
                && ((SinglePlayerDungeonStage)Singleton<StageMgr>.Instance.Stage)._JoyStick.enabled);
            Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Actor;
            DeviceTests.Until(() => !hero.IsInvincible());
            Vector3 start = hero.Position;
            Vector3 away = OrbitFollowCameraCtrl.Instance.cam.transform.forward;

            Input.PutDown(1, new Vector2(200, 200));
            GameRun.Frames(2, () => false);
            Input.Move(1, new Vector2(200, 300));
            GameRun.Frames(30, () => false);
            Vector3 walked = hero.Position - start;
            Assert.True(walked.magnitude > 1f);
            Assert.True(Vector3.Dot(new Vector3(walked.x, 0, walked.z), new Vector3(away.x, 0, away.z)) > 0);

            Input.Lift(1);
            GameRun.Frames(10, () => false);
            Vector3 stopped = hero.Position;
            GameRun.Frames(15, () => false);
            Assert.True(Vector3.Distance(stopped, hero.Position) < 0.01f);
        }
        finally
        {
            GameRun.End();
        }
    }

    static void Until(Func<bool> _done)
    {
        GameRun.Frames(600, _done);
        Assert.True(_done());
    }
}
