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

    [Fact]
    public void EulerAppliesZThenXThenYAndEulerAnglesReadsItBackInZeroTo360()
    {
        Quaternion q = Quaternion.Euler(30f, 45f, 60f);
        Assert.Equal(0.3919f, q.x, 3);
        Assert.Equal(0.2006f, q.y, 3);
        Assert.Equal(0.3604f, q.z, 3);
        Assert.Equal(0.8224f, q.w, 3);
        Near(new Vector3(30f, 45f, 60f), q.eulerAngles);
        Near(new Vector3(330f, 40f, 0f), Quaternion.Euler(-30f, 400f, 0f).eulerAngles);
        Near(new Vector3(90f, 10f, 0f), Quaternion.Euler(90f, 10f, 0f).eulerAngles);
    }

    [Fact]
    public void LookRotationTurnsForwardOntoTheDirectionKeepingUpUpright()
    {
        Vector3 dir = new Vector3(1f, -1f, 1f);
        Quaternion q = Quaternion.LookRotation(dir);
        Near(dir.normalized, q * Vector3.forward);
        Near(new Vector3(35.264f, 45f, 0f), q.eulerAngles);
        Near(new Vector3(270f, 0f, 0f), Quaternion.LookRotation(Vector3.up).eulerAngles);
    }

    [Fact]
    public void AnimationCurveInterpolatesWithTangentsAndHoldsTheEnds()
    {
        AnimationCurve flat = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        Assert.Equal(0.15625f, flat.Evaluate(0.25f), 5);
        Assert.Equal(1f, flat.Evaluate(3f));

        AnimationCurve linear = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(2f, 4f, 2f, 2f));
        Assert.Equal(1f, linear.Evaluate(0.5f), 5);

        AnimationCurve step = new AnimationCurve(new Keyframe(0f, 3f, 0f, float.PositiveInfinity), new Keyframe(1f, 5f));
        Assert.Equal(3f, step.Evaluate(0.9f));
    }
}
