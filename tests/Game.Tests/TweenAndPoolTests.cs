using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class TweenAndPoolTests
{
    [Fact]
    public void OverTurnItemTurnsTheBackFaceInOverItsDuration()
    {
        GameObject item = new GameObject("Go_OverTurn");
        GameObject front = new GameObject("Container01");
        GameObject back = new GameObject("Container02");
        front.transform.SetParent(item.transform);
        back.transform.SetParent(item.transform);
        item.SetActive(false);
        OverTurnItem turn = item.AddComponent<OverTurnItem>();
        turn.container01 = front;
        turn.container02 = back;
        turn.duration = 0.5f;
        item.SetActive(true);

        turn.ForeRoateToBack();
        PlayerLoop.RunFrame();
        Assert.False(front.activeSelf);
        Assert.Equal(90f, back.transform.localEulerAngles.y, 3);

        // iTween's default ease, easeOutExpo, has covered most of the turn a third of the way in.
        for (int i = 0; i < 5; i++)
            PlayerLoop.RunFrame();
        float third = back.transform.localEulerAngles.y;
        Assert.InRange(third, 5f, 20f);

        for (int i = 0; i < 11; i++)
            PlayerLoop.RunFrame();
        Assert.Equal(0f, back.transform.localEulerAngles.y, 3);
        Assert.Empty(back.GetComponents<iTween>());
    }

    [Fact]
    public void EffectPoolReusesTheOldestIdleInstanceAndGrowsWhenEmpty()
    {
        GameObject prefab = new GameObject("Effect_Hit");
        exEffectPool pool = new exEffectPool(prefab, 2);
        GameObject first = pool.Require();
        GameObject second = pool.Require();
        GameObject extra = pool.Require();
        Assert.Equal(0, pool.GetAvaliableCount);
        Assert.Equal("Effect_Hit", extra.name);
        Assert.NotSame(first, extra);

        pool.Recycle(second);
        pool.Recycle(second);
        pool.Recycle(first);
        Assert.Equal(2, pool.GetAvaliableCount);
        Assert.Same(LocalAssetMgr.GoEffectRoot.transform, first.transform.parent);
        Assert.Same(second, pool.Require());

        pool.RecycleAll();
        Assert.Equal(3, pool.GetAvaliableCount);
    }
}
