// Stand-in for UnityEngine.QualitySettings: the chosen quality level is kept; nothing is drawn, so it changes nothing.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int s_level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_level = index;
        }
    }
}
