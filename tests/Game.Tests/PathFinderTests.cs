using PF;
using Xunit;

public class PathFinderTests
{
    // A 10 x 10 room with a wall from the bottom edge up to z = 7 between x = 4 and x = 6: a left
    // and a right column joined by a strip along the top.
    internal static PathFinderData RoomData()
    {
        PathFinderData data = new PathFinderData();
        data.name = "room";
        data.verticesCount = new[] { 4, 4, 6 };
        data.vertices = new float[]
        {
            0, 0, 4, 0, 4, 7, 0, 7,
            6, 0, 10, 0, 10, 7, 6, 7,
            0, 7, 4, 7, 6, 7, 10, 7, 10, 10, 0, 10,
        };
        return data;
    }

    static PathFinder LoadRoom()
    {
        PathFinder pf = new PathFinder();
        pf.Load_ScriptableObject(RoomData(), "DataForLua/NavigationData/room.bytes");
        return pf;
    }

    [Fact]
    public void PathGoesAroundTheWallKeepingTheRadius()
    {
        PathFinder pf = LoadRoom();
        Vector start = new Vector(2, 2);
        Vector end = new Vector(8, 2);

        Assert.True(pf.FindPath(start, end, 0.5f));
        Assert.Equal(3, pf._result.Count);
        Assert.Equal(end, pf._result[2]);
        // Both bends pass over the wall's top corners, at least the radius away from them.
        Assert.True(pf._result[0]._x < 4 && pf._result[0]._z > 7.5f);
        Assert.True(pf._result[1]._x > 6 && pf._result[1]._z > 7.5f);

        // A unit wider than the strip along the top cannot pass; one off the map finds nothing.
        Assert.False(pf.FindPath(start, end, 1.6f));
        Assert.False(pf.FindPath(start, new Vector(5, 3), 0.5f));
    }
}
