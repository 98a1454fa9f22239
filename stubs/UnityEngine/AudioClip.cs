// Stand-in for UnityEngine.AudioClip: a sound asset with a length and no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }
}
