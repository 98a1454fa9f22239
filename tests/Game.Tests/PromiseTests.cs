using System.Collections.Generic;
using Promises;
using Xunit;

public class PromiseTests
{
    [Fact]
    public void ResolvedDeferredRunsDoneAndAlwaysEvenWhenAddedLate()
    {
        Deferred<int> deferred = new Deferred<int>();
        List<string> calls = new List<string>();
        deferred.Done(v => calls.Add("done " + v)).Fail(v => calls.Add("fail")).Always(v => calls.Add("always " + v));
        deferred.Resolve(7);
        deferred.Reject(8);
        deferred.Done(v => calls.Add("late " + v));

        Assert.Equal(new[] { "done 7", "always 7", "late 7" }, calls);
        Assert.True(deferred.IsResolved && deferred.IsFulfilled && !deferred.IsRejected);
    }

    [Fact]
    public void RejectedDeferredRunsOnlyFail()
    {
        Deferred deferred = new Deferred();
        List<string> calls = new List<string>();
        deferred.Done(() => calls.Add("done"));
        deferred.Fail(() => calls.Add("fail"));
        deferred.Reject(null);

        Assert.Equal(new[] { "fail" }, calls);
        Assert.True(deferred.IsRejected && deferred.IsFulfilled);
    }

    [Fact]
    public void ThenWaitsForTheNextPromiseAndCarriesItsValue()
    {
        Deferred first = new Deferred();
        Deferred<string> second = new Deferred<string>();
        string result = null;
        Promise<string> chained = first.Then(() => second);
        chained.Done(v => result = v);

        first.Resolve(null);
        Assert.False(chained.IsFulfilled);
        second.Resolve("loaded");
        Assert.Equal("loaded", result);

        Deferred failing = new Deferred();
        Promise afterFail = failing.Then(() => null);
        failing.Reject(null);
        Assert.True(afterFail.IsRejected);
    }
}
