using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MathTests
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }

    [Fact]
    public void CameraLookDirReadsTheForwardOfAPitchedAndTurnedCamera()
    {
        GameObject go = new GameObject("Camera");
        go.AddComponent<Camera>();
        go.transform.rotation = Quaternion.Euler(30f, 90f, 0f);
        CameraLookDir look = go.AddComponent<CameraLookDir>();
        PlayerLoop.RunFrame();

        // Pitching 30 degrees looks down, then turning 90 about Y faces +X.
        Near(new Vector3(0.8660f, -0.5f, 0f), look.Dir);
        Object.DestroyImmediate(go);
    }
}
