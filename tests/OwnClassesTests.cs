using UnityEngine;
using Xunit;

public class OwnClassesTests : GameTest
{
    [Fact]
    public void AchievementIsEarnedOnceAndKeptThroughAReload()
    {
        AchievementStatus.InitiateAchievements();
        AchievementStatus.EarnAchievements("Decoupler");
        AchievementStatus.EarnAchievements("Decoupler");
        Assert.Equal(AchievementStatus.PointsPerAchievement, AchievementStatus.TotalPoints);

        PlayerPrefs.Reload();
        AchievementStatus.InitiateAchievements();
        Assert.True(AchievementStatus.isAchievementEarned("Decoupler"));
        Assert.False(AchievementStatus.isAchievementEarned("Crasher"));
        Assert.Equal(AchievementStatus.PointsPerAchievement, AchievementStatus.TotalPoints);
    }

    [Fact]
    public void WeatherMasterAndPassengerRodeoNeedEveryScene()
    {
        foreach (var field in typeof(AchievementStatus).GetFields())
            if (field.Name.StartsWith("Weather") || field.Name.StartsWith("Passenger") && field.FieldType == typeof(bool))
                field.SetValue(null, true);
        Assert.True(AchievementStatus.isWeatherMaster());
        Assert.True(AchievementStatus.isPassengerRodeo());
        AchievementStatus.WeatherCity = false;
        AchievementStatus.PassengerSubway = false;
        Assert.False(AchievementStatus.isWeatherMaster());
        Assert.False(AchievementStatus.isPassengerRodeo());
    }

    [Fact]
    public void ClearAllEnvironmentsDeletesPlacementsMarkersAndHeights()
    {
        PlayerPrefsX.SetVector3("PlacedObjectsPosition3-2", new Vector3(1, 2, 3));
        PlayerPrefsX.SetBool("PlacedObjectsRotate3-2", true);
        PlayerPrefs.SetInt("PlacedObjectsIndex3-2", 7);
        PlayerPrefsX.SetVector3("TrackMarkerPosition1-2", Vector3.one);
        PlayerPrefs.SetFloat("TER4-255-255", 0.5f);
        Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("PlacedObjectsPosition3-2"));
        Assert.True(PlayerPrefsX.GetBool("PlacedObjectsRotate3-2"));

        new GameObject("Menu").AddComponent<TrackSelector>().ClearAllEnvironments();

        foreach (string key in new[] { "PlacedObjectsPosition3-2", "PlacedObjectsRotate3-2", "PlacedObjectsIndex3-2", "TrackMarkerPosition1-2", "TER4-255-255" })
            Assert.False(PlayerPrefs.HasKey(key), key);
    }

    [Fact]
    public void TerrainHeightsAreSavedLoadedAndDeleted()
    {
        var terrain = new GameObject("Terrain2", typeof(Terrain), typeof(TerrainPainter));
        terrain.GetComponent<TerrainPainter>().TerrainNumber = 2;
        Engine.Step(0.02f);
        terrain.GetComponent<Terrain>().terrainData.SetHeights(20, 10, new float[,] { { 0.25f } });
        terrain.GetComponent<TerrainPainter>().SaveHeights();

        var again = new GameObject("Terrain2", typeof(Terrain), typeof(TerrainPainter));
        again.GetComponent<TerrainPainter>().TerrainNumber = 2;
        Engine.Step(0.02f);
        Assert.Equal(0.25f, again.GetComponent<Terrain>().terrainData.GetHeights(20, 10, 1, 1)[0, 0]);

        Assert.True(PlayerPrefs.HasKey("TER2-10-20"));
        new GameObject("Menu").AddComponent<TrackSelector>().DeleteTerrainHeights();
        Assert.False(PlayerPrefs.HasKey("TER2-10-20"));
        Assert.False(PlayerPrefs.HasKey("TER2-0-0"));
    }

    static ModifyTrack TrackWithMarker()
    {
        var spline = new GameObject("MainSpline", typeof(CurvySpline));
        for (int i = 0; i < 3; i++)
        {
            var point = new GameObject("CP000" + i, typeof(CurvySplineSegment));
            point.transform.SetParent(spline.transform);
            point.transform.position = new Vector3(0, 0, i * 10);
            spline.GetComponent<CurvySpline>().ControlPoints.Add(point.GetComponent<CurvySplineSegment>());
        }
        var modify = new GameObject("ModifyTrack").AddComponent<ModifyTrack>();
        modify.TrackMarkers = new[] { new GameObject("Marker").transform };
        modify.TrackMarkers[0].position = new Vector3(0, 0, 10);
        modify.ControlPoints = new[] { spline.GetComponent<CurvySpline>().ControlPoints[1] };
        return modify;
    }

    [Fact]
    public void TrackMarkersAreSavedAndPutBackWithTheirControlPoints()
    {
        PlayerPrefs.SetInt("TrackRequested", 1);
        ModifyTrack modify = TrackWithMarker();
        Engine.Step(0.02f);
        modify.TrackMarkers[0].position = new Vector3(5, 0, 10);
        modify.SaveEnvironment();
        Assert.Equal("MainSpline", PlayerPrefs.GetString("TrackMarkerSplineName0-1"));
        Assert.Equal("CP0001", PlayerPrefs.GetString("TrackMarkerSegmentName0-1"));
        foreach (GameObject g in Engine.AllObjects()) Object.DestroyImmediate(g);

        modify = TrackWithMarker();
        Engine.Step(0.02f);
        Assert.Equal(new Vector3(5, 0, 10), modify.TrackMarkers[0].position);
        Assert.Equal(new Vector3(5, 0, 10), modify.ControlPoints[0].transform.position);
    }
}
