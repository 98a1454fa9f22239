// Stand-in for UnityEngine.Light and RenderSettings: lighting values kept for the game to read back, lighting nothing.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float shadowStrength { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static float flareStrength { get; set; } = 1f;
    }
}
