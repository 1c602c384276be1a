using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievements earned across all scenes. Each name is earned once, saved at once in PlayerPrefs
/// (key "Achievements", one name a line), and brings PointsPerAchievement to TotalPoints.
/// </summary>
public static class AchievementStatus
{
    public const int PointsPerAchievement = 100;

    public static bool Initiated;
    public static float TotalPoints;
    static HashSet<string> Earned = new HashSet<string>();

    public static int BackCoupleCount;
    public static int DriverMode;
    public static int PassengerCrashCount;
    public static int FreightCrashCount;
    public static int SubwayStationCount;
    public static bool SubwayStationCounted;

    // Weather states seen in the current scene
    public static bool Day, DayRain, Night, NightRain;

    // Custom tracks driven and customized
    public static bool DriveTrack1, DriveTrack2, DriveTrack3;
    public static bool Track1, Track2, Track3;

    // Scenes where every weather was seen
    public static bool WeatherDesert, WeatherEnglishCountry, WeatherFarmLand, WeatherMetro, WeatherCity, WeatherIndianScene, WeatherAirportRun, WeatherMountainTrail;

    // Scenes where passengers boarded
    public static bool PassengerFarmLand, PassengerMountainTrail, PassengerAirportRun, PassengerMetro, PassengerCity, PassengerSubway, PassengerEnglishCountry, PassengerIndianScene, PassengerDesert;

    /// <summary>
    /// Loads the saved names and the points they bring.
    /// </summary>
    public static void InitiateAchievements()
    {
        Earned.Clear();
        foreach (string name in PlayerPrefs.GetString("Achievements").Split('\n'))
        {
            if (name != "")
            {
                Earned.Add(name);
            }
        }
        TotalPoints = Earned.Count * PointsPerAchievement;
        Initiated = true;
    }

    /// <summary>
    /// A repeat does nothing, so callers may earn the same name every frame.
    /// </summary>
    public static void EarnAchievements(string name)
    {
        if (!Initiated)
        {
            InitiateAchievements();
        }
        if (!Earned.Add(name))
        {
            return;
        }
        TotalPoints += PointsPerAchievement;
        PlayerPrefs.SetString("Achievements", string.Join("\n", Earned));
        PlayerPrefs.Save();
        Debug.Log("Achievement earned: " + name);
    }

    public static bool isAchievementEarned(string name)
    {
        if (!Initiated)
        {
            InitiateAchievements();
        }
        return Earned.Contains(name);
    }

    public static bool isWeatherMaster()
    {
        return WeatherDesert && WeatherEnglishCountry && WeatherFarmLand && WeatherMetro && WeatherCity && WeatherIndianScene && WeatherAirportRun && WeatherMountainTrail;
    }

    public static bool isPassengerRodeo()
    {
        return PassengerFarmLand && PassengerMountainTrail && PassengerAirportRun && PassengerMetro && PassengerCity && PassengerSubway && PassengerEnglishCountry && PassengerIndianScene && PassengerDesert;
    }
}
