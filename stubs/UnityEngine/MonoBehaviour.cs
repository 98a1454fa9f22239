// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts, run by the player loop.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}
