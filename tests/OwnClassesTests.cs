/*
 * Checks the game's own achievement and saving helpers. Achievements are counted once and read
 * back after PlayerPrefs.Reload, and the Weather and Passenger flags must all be set. Terrain
 * heights are written to preferences when terrain edit mode is left, restored when the scene loads
 * again and deleted from the menu. Track markers are saved with the scenery and put back with
 * their control points.
 */
using UnityEngine;
using Xunit;

public class OwnClassesTests : GameTest
{
    [Fact]
    public void AchievementIsEarnedOnceAndKeptThroughAReload()
    {
        AchievementStatus.InitiateAchievements();
        AchievementStatus.EarnAchievements("Decoupler");
        // Earning the same achievement again adds nothing, so TotalPoints holds a single
        // PointsPerAchievement.
        AchievementStatus.EarnAchievements("Decoupler");
        Assert.Equal(AchievementStatus.PointsPerAchievement, AchievementStatus.TotalPoints);

        // Reload throws away the in-memory values and rereads the preferences file. The checks
        // after it pass only if the earned achievement reached that file.
        PlayerPrefs.Reload();
        AchievementStatus.InitiateAchievements();
        Assert.True(AchievementStatus.isAchievementEarned("Decoupler"));
        Assert.False(AchievementStatus.isAchievementEarned("Crasher"));
        Assert.Equal(AchievementStatus.PointsPerAchievement, AchievementStatus.TotalPoints);
    }

    [Fact]
    public void WeatherMasterAndPassengerRodeoNeedEveryScene()
    {
        // Since && binds before ||, every field starting with Weather is set, but only the bool
        // fields starting with Passenger.
        foreach (var field in typeof(AchievementStatus).GetFields())
            if (field.Name.StartsWith("Weather") || field.Name.StartsWith("Passenger") && field.FieldType == typeof(bool))
                field.SetValue(null, true);
        Assert.True(AchievementStatus.isWeatherMaster());
        Assert.True(AchievementStatus.isPassengerRodeo());
        // Clearing one flag from each group is enough to make both checks fail.
        AchievementStatus.WeatherCity = false;
        AchievementStatus.PassengerSubway = false;
        Assert.False(AchievementStatus.isWeatherMaster());
        Assert.False(AchievementStatus.isPassengerRodeo());
    }

    [Fact]
    public void TerrainHeightsAreSavedOnLeavingTerrainModeLoadedOnStartAndDeleted()
    {
        Host.Start("CustomEnvironment");
        Host.Run("click CustomEnvironment.ToggleTerrainEditMode");
        // SetHeights takes x then y, so the height at x 20, y 10 is expected under a key with 10
        // before 20.
        Object.FindObjectOfType<TerrainPainter>().GetComponent<Terrain>().terrainData.SetHeights(20, 10, new float[,] { { 0.25f } });
        Host.Run("click CustomEnvironment.ToggleTerrainEditMode");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("TER1-10-20"));

        Host.Run("scene CustomEnvironment");
        Assert.Equal(0.25f, Object.FindObjectOfType<TerrainPainter>().GetComponent<Terrain>().terrainData.GetHeights(20, 10, 1, 1)[0, 0]);

        Host.Run("scene Menu3d");
        Host.Run("click TrackSelector.DeleteTerrainHeights");
        Assert.False(PlayerPrefs.HasKey("TER1-10-20"));
        Assert.False(PlayerPrefs.HasKey("TER1-0-0"));
    }

    [Fact]
    public void TrackMarkersAreSavedWithTheSceneryAndPutBackWithTheirControlPoints()
    {
        PlayerPrefs.SetInt("TrackRequested", 1);
        Host.Start("CustomEnvironment");
        ModifyTrack modify = Object.FindObjectOfType<ModifyTrack>();
        modify.TrackMarkers[0].position = new Vector3(100, 0, -5);
        Host.Run("click CustomEnvironment.ToggleEditPlayMode");
        Host.Frames(1);
        // Marker 0 is saved against control point 1 of MainSpline, which is the point checked
        // after the reload.
        Assert.Equal("MainSpline", PlayerPrefs.GetString("TrackMarkerSplineName0-1"));
        Assert.Equal("CP0001", PlayerPrefs.GetString("TrackMarkerSegmentName0-1"));

        Host.Run("scene CustomEnvironment");
        modify = Object.FindObjectOfType<ModifyTrack>();
        Assert.Equal(new Vector3(100, 0, -5), modify.TrackMarkers[0].position);
        Assert.Equal(new Vector3(100, 0, -5), Scenes.Current.MainSpline.ControlPoints[1].transform.position);
    }
}
