// Stand-in for UnityEngine.Object: the base of everything the engine owns.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
