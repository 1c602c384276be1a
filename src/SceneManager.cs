using UnityEngine;

/// <summary>
/// Applies the "PerformanceLevel" preference ("Very Low" to "Very High", the names FenceController
/// and DistanceCull compare) to the quality settings.
/// </summary>
public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// An unknown or missing level leaves the quality as it is.
    /// </summary>
    public void UpdateQualitySettings()
    {
        int level = System.Array.IndexOf(QualitySettings.names, PlayerPrefs.GetString("PerformanceLevel"));
        if (level >= 0)
        {
            QualitySettings.SetQualityLevel(level, true);
        }
    }
}
