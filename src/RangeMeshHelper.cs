/// <summary>
/// The warning areas a skill draws on the ground before it lands.
/// </summary>
public static class RangeMeshHelper
{
    public interface IRangeMesh
    {
        void Destory();
    }
}
