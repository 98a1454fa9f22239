using System;
using UnityEngine;
using Xunit;

// The device's screen and keys, through the game's jobs: a finger held and slid, the back key and
// the on-screen stick.
[Collection("World")]
public class DeviceTests
{
    // In the main city a finger held still on the screen takes the camera to pan, not turn: slid
    // up it carries the camera aside while it stays down, and once lifted the camera springs back.
    [Fact]
    public void AFingerHeldInTheCityPansTheCameraWhileItSlides()
    {
        GameRun.Start();
        try
        {
            DeviceTests.InTheCity();
            Transform pivot = SingletonMonoBehaviour<HomeCameraMgr>.Instance.transform.Find("CameraPivot");
            Vector3 start = pivot.localPosition;
            Quaternion turn = pivot.localRotation;

            Input.PutDown(0, new Vector2(640, 200));
            GameRun.Frames(30, () => false);
            Input.Move(0, new Vector2(640, 400));
            GameRun.Frames(60, () => Vector3.Distance(pivot.localPosition, start) > 0.5f);
            Assert.True(Vector3.Distance(pivot.localPosition, start) > 0.5f);
            Assert.Equal(turn, pivot.localRotation);

            Input.Lift(0);
            GameRun.Frames(120, () => Vector3.Distance(pivot.localPosition, start) < 0.01f);
            Assert.True(Vector3.Distance(pivot.localPosition, start) < 0.01f);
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
            DeviceTests.InTheCity();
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

    static void Until(Func<bool> _done)
    {
        GameRun.Frames(600, _done);
        Assert.True(_done());
    }

    // Logged in, in the main city once the camera's show is over and the buildings' names show.
    internal static void InTheCity()
    {
        MainStage.isFirstCreat = true;
        GameRun.EnterWorld("tester");
        DeviceTests.Until(() => GameRun.IsOpen("MainWin") && Singleton<StageMgr>.Instance.Stage is MainStage && ((MainStage)Singleton<StageMgr>.Instance.Stage).IsMainCityShowEnd
            && SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.activeInHierarchy);
    }
}
