/*
 * Checks exEffectPool: with two preloaded instances, a third Require grows the pool with an object
 * named exactly like the prefab, and recycled objects return under LocalAssetMgr.GoEffectRoot.
 */
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class TweenAndPoolTests
{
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

        pool.Recycle(second);
        // The count staying at 2 shows a repeated recycle is ignored.
        pool.Recycle(second);
        pool.Recycle(first);
        Assert.Equal(2, pool.GetAvaliableCount);
        Assert.Same(LocalAssetMgr.GoEffectRoot.transform, first.transform.parent);
        // second was recycled before first, so as the oldest idle instance it is handed out again.
        Assert.Same(second, pool.Require());

        // RecycleAll brings back the remaining handed-out instance, giving 3.
        pool.RecycleAll();
        Assert.Equal(3, pool.GetAvaliableCount);
    }
}
