using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Gives each test a fresh preferences file and achievement state.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        UnityEngine.PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "traingame-test-prefs.txt");
        File.Delete(UnityEngine.PlayerPrefs.FilePath);
        UnityEngine.PlayerPrefs.Reload();
        AchievementStatus.Initiated = false;
        UnityEngine.Input.ResetInputAxes();
        foreach (UnityEngine.GameObject g in UnityEngine.Engine.AllObjects()) UnityEngine.Object.DestroyImmediate(g);
    }
}
