using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("WorldLast", "Game.Tests")]

/// <summary>
/// Once a test has taken a player into the world, the game's managers hold that player for the
/// rest of the process, as on the device: the tests that enter the world (the "World" collection)
/// run after every other test.
/// </summary>
public class WorldLast : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> _collections)
    {
        return _collections.OrderBy(c => c.DisplayName.Contains("World") ? 1 : 0).ThenBy(c => c.DisplayName);
    }
}
