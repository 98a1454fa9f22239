using System.Collections.Generic;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void ActorReactivePropertyPushesItsCurrentValueThenEachClampedChange()
    {
        ActorReactiveProperty hp = new ActorReactiveProperty(100);
        List<int> seen = new List<int>();
        using (hp.Subscribe(v => seen.Add(v)))
        {
            hp.Value = 150;
            hp.Value = -5;
        }
        hp.Value = 30;

        Assert.Equal(new[] { 0, 100, 0 }, seen);
        Assert.Equal(30, hp.Value);
    }
}
