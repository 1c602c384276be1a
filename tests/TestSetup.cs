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
        TrainController.Crashed = false;
        UnityEngine.Input.ResetInputAxes();
        foreach (UnityEngine.GameObject g in UnityEngine.Engine.AllObjects()) UnityEngine.Object.DestroyImmediate(g);
    }

    /// <summary>Loads a scene through the example's host and gives its player train.</summary>
    protected static TrainController Start(string scene = "FarmLand")
    {
        Host.Start(scene);
        return Scenes.Current.Train;
    }

    protected static void Press(string key, int times = 1)
    {
        for (int i = 0; i < times; i++) Host.Run("key " + key);
    }
}
