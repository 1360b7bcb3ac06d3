// Stand-in for UnityEngine.QualitySettings: Unity's six default quality levels and the current one.
namespace UnityEngine
{
    /// <summary>
    /// applyExpensiveChanges is ignored, as there is nothing to apply.
    /// </summary>
    public static class QualitySettings
    {
        private static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int current = levels.Length - 1;

        public static string[] names { get { return (string[])levels.Clone(); } }

        public static int GetQualityLevel() { return current; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { current = Mathf.Clamp(index, 0, levels.Length - 1); }

        internal static void Reset() { current = levels.Length - 1; }
    }
}
