/*
 * Shows the player's point total, crash count and distance in three UI texts, and posts each value
 * to its own Google Play Games leaderboard. Start activates Play Games as the backend for Social
 * and reads the saved crash count, distance and unit choice from PlayerPrefs. OnGUI rebuilds the
 * labels on every GUI pass, taking points straight from AchievementStatus. PostAllScores sends all
 * three values, signing in first when no earlier sign-in has succeeded.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class ShareScore : MonoBehaviour {
	
	/// <summary>
	/// Set only inside an Authenticate callback and never reset, so one successful sign-in lets
	/// later posts report directly.
	/// </summary>
	bool authenticated = false;
	public int Score = 0;
	public int Crashes = 0;
	public int DistanceTraveled = 0;
	private string LeaderBoard = "LEADERBOARD_SCORE_ID";
	private string CrashesLeaderBoard = "LEADERBOARD_CRASHES_ID";
	private string DistanceLeaderBoard = "LEADERBOARD_DISTANCE_ID";
	public Text ScoreText;
	public Text CrashesText;
	public Text DistanceText;
	/// <summary>
	/// True shows distance in km; false converts it to miles for display.
	/// </summary>
	bool Metric = true;
	private LanguageManager thisLanguageManager;

	

	// Use this for initialization
	void Start () {
		thisLanguageManager = LanguageManager.Instance;
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		// Activate makes this platform the one behind Social, so Social.localUser and
		// Social.ReportScore below go to Google Play Games.
		PlayGamesPlatform.Activate();

		if(AchievementStatus.Initiated == false){
			AchievementStatus.InitiateAchievements();
		}


		Score = (int)AchievementStatus.TotalPoints;

		if(PlayerPrefs.HasKey("Crashes")){
			Crashes = PlayerPrefs.GetInt("Crashes");
		} else
		{
			Crashes = 0;
		}
		
		if(PlayerPrefs.HasKey("DistanceTraveled")){
			DistanceTraveled = PlayerPrefs.GetInt("DistanceTraveled");
		} else
		{
			DistanceTraveled = 0;
		}

		Metric = true;
		if(PlayerPrefs.HasKey("Metric")){
			// Only the exact stored string "True" keeps metric units; any other stored string
			// selects miles, and a missing key leaves metric on.
			if(PlayerPrefs.GetString("Metric")=="True"){
				Metric = true;
			} else
			{
				Metric = false;
			}
		} else 
		{
			Metric = true;
		}


	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI(){

		if(AchievementStatus.Initiated == false){
			AchievementStatus.InitiateAchievements();
		}

		// Score is refreshed here as well as in Start, so a later PostScore sends the current
		// total.
		Score = (int)AchievementStatus.TotalPoints;

			ScoreText.text = AchievementStatus.TotalPoints.ToString();
		if(Metric == false){
			// Stored kilometres are scaled by 0.621371 and truncated, e.g. 100 km shows as 62 mi.
			DistanceText.text =  thisLanguageManager.GetTextValue("Menu.Distance") + ":" + (int)(DistanceTraveled * 0.621371f) + " mi";
		} else
		{
			DistanceText.text = thisLanguageManager.GetTextValue("Menu.Distance") + ":" + DistanceTraveled + " km";
		}
			CrashesText.text = thisLanguageManager.GetTextValue("Menu.Crashes") + ":" + Crashes;
	}

	void ReportScoreGoogle (int highScore, string leaderBoard)
	{
		// The callback ignores success and opens the leaderboard UI whether or not the report went
		// through.
		Social.ReportScore (highScore, leaderBoard, success => {

			Social.ShowLeaderboardUI();
		});
		
	}

	public void PostAllScores () {
		PostScore ();
		PostScoreCrashes ();
		PostScoreDistance ();
	}

	void PostScore(){
		Debug.Log("Post Score: " + Score);
		if (!authenticated) {
			// Because the flag is set only inside the callback, the three posts from PostAllScores
			// each start their own Authenticate before any callback returns; the report runs even
			// when success is false.
			Social.localUser.Authenticate ((bool success) => {
				authenticated = success;
				ReportScoreGoogle (Score, LeaderBoard);
			});
		} else {
			ReportScoreGoogle (Score, LeaderBoard);
		}
	}
	void PostScoreCrashes(){
		Debug.Log("Post Crashes: " + Crashes);
		if (!authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				authenticated = success;
				ReportScoreGoogle (Crashes, CrashesLeaderBoard);
			});
		} else {
			ReportScoreGoogle (Crashes, CrashesLeaderBoard);
		}
	}
	void PostScoreDistance(){
		Debug.Log("Post Distance: " + DistanceTraveled);
		if (!authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				authenticated = success;
				ReportScoreGoogle (DistanceTraveled, DistanceLeaderBoard);
			});
		} else {
			ReportScoreGoogle (DistanceTraveled, DistanceLeaderBoard);
		}
	}
}
