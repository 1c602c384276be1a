/*
 * Plays the example through its scenes as a player would, using Host commands (click, key, mouse,
 * scene, timed waits and single frames) and the Press helper, and then reads the game objects, the
 * text Host.Screen reports and the keys left in PlayerPrefs. Several tests call Start a second
 * time after setting a preference such as OppositeTrain or PerformanceLevel, so the second half of
 * the test runs in a freshly loaded scene with that preference in force. In the score test,
 * SignInCounter is made the active social platform so that its refused sign-ins can be counted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What the game offers, one test each, played through the example's scenes as a player would.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void DriveReverseBrakeAndRestartWithTheTenderAndCarsBehind()
    {
        TrainController train = Start();
        // Three presses of w step the selected engine from 9, the engine the other tests start on,
        // to 12. Three presses of d are expected to give a speed of exactly 3.
        Press("w", 3);
        Press("d", 3);
        Assert.Equal(3f, train.SplineCurvy.Speed);
        Host.Wait(5);
        Assert.True(train.SplineCurvy.Distance > 160);
        Assert.True(train.GetTenderActive() && train.TenderGreen.gameObject.activeInHierarchy);
        // The tender is expected to ride between 8.5 and 8.8 units behind the engine's position,
        // and the first car 3 to 4 units behind the tender along the spline.
        Assert.InRange(Vector3.Distance(train.transform.position, train.TenderGreen.position), 8.5, 8.8);
        Assert.InRange(train.TenderController.Distance - train.Carts[0].Distance, 3, 4);
        // Precision 0 makes xUnit round both sides to whole numbers, so the second car only has to
        // be about 7.85 units behind the first car.
        Assert.Equal(train.Carts[0].Distance - 7.85f, train.Carts[1].Distance, 0);

        // Breaks acts as a toggle. The first click is expected to stop the train within 2 seconds,
        // and the second to let it regain speed 3 within 4 seconds. Space does the same from the
        // keyboard.
        Host.Run("click GUIController.Breaks");
        Host.Wait(2);
        Assert.Equal(0f, train.SplineCurvy.Speed);
        Host.Run("click GUIController.Breaks");
        Host.Wait(4);
        Assert.Equal(3f, train.SplineCurvy.Speed);
        Press("space");
        Host.Wait(2);
        Assert.Equal(0f, train.SplineCurvy.Speed);
        Press("space");
        Host.Wait(4);
        Assert.Equal(3f, train.SplineCurvy.Speed);

        // From speed 3, six presses of a are expected to leave a negative speed. The distance is
        // sampled one second later, so the train has time to turn round before the check that it
        // is moving backwards.
        Press("a", 6);
        Host.Wait(1);
        float before = train.SplineCurvy.Distance;
        Host.Wait(2);
        Assert.True(train.SplineCurvy.Speed < 0 && train.SplineCurvy.Distance < before);
    }

    [Fact]
    public void ChangeEngineAndCarsWithTheDriverHiddenInTheCab()
    {
        TrainController train = Start();
        var driver = Object.FindObjectOfType<DriverController>();
        Assert.True(driver.DriverModels[0].activeSelf);
        Press("w");
        Assert.Equal(10, train.SelectedEngine);
        // Of the first 60 engines, only the selected one, 10, is expected to be active.
        Assert.Equal(new[] { 10 }, Enumerable.Range(0, 60).Where(i => train.Engines[i].gameObject.activeSelf));
        Assert.True(train.FreightCars[0].gameObject.activeSelf && !train.AmtrakCoaches[0].gameObject.activeSelf);
        // With engine 10, freight cars show and Amtrak coaches don't. One press of c is expected
        // to swap the freight cars for subway cars.
        Press("c");
        Assert.True(train.Subways[0].gameObject.activeSelf && !train.FreightCars[0].gameObject.activeSelf);
        // From the starting view, the first ChangeCamera click goes inside the cab, and the driver
        // model is expected to be hidden there.
        Host.Run("click GUIController.ChangeCamera");
        Assert.True(train.InsideCab);
        Assert.False(driver.DriverModels[0].activeSelf);

        // The Subway level starts in the R160's cab and steps through its subway engines
        train = Start("Subway");
        Assert.Contains("camera: CameraR160", Host.Screen());
        // One ChangeEngine click from the R160 is expected to select engine 19.
        Host.Run("click GUIController.ChangeEngine");
        Assert.Equal(19, train.SelectedEngine);
        Assert.Contains("camera: Camera1995TubeStock", Host.Screen());
    }

    [Fact]
    public void CameraViewsWalkInsideCoachRearGroundFrontTopOutside()
    {
        TrainController train = Start();
        var driver = Object.FindObjectOfType<DriverController>().DriverModels[0];
        // The six views are listed in the order that successive ChangeCamera clicks reach them
        // from the start. Each pairs the CameraText label with the camera name Host.Screen
        // reports. The driver is visible in every view except Inside.
        var views = new[] { ("Inside", "CameraSD70"), ("Rear", "CameraRear"), ("Ground", "GroundCamera"), ("Front Camera", "FrontCamera"), ("Top Camera", "TopCamera"), ("Outside", "CameraMain") };
        foreach (var (text, camera) in views)
        {
            Host.Run("click GUIController.ChangeCamera");
            Assert.Contains("CameraText=" + text, Host.Screen());
            Assert.Contains("camera: " + camera, Host.Screen());
            Assert.Equal(text != "Inside", driver.activeSelf);
        }
    }

    [Fact]
    public void WeatherCyclesAndLightsToggle()
    {
        Start();
        GUIController gui = Scenes.Current.Gui;
        // ToggleWeather is expected to go Rain, Night, Rain, Day. Only after that full round is
        // the Weather Man achievement checked.
        Host.Run("click GUIController.ToggleWeather");
        Assert.Equal("Rain", gui.WeatherText.text);
        Assert.True(gui.RainObjects[0].activeSelf);
        Host.Run("click GUIController.ToggleWeather");
        Assert.Equal("Night", gui.WeatherText.text);
        Assert.Same(gui.nightMaterial, RenderSettings.skybox);
        Host.Run("click GUIController.ToggleWeather");
        Assert.Equal("Rain", gui.WeatherText.text);
        Host.Run("click GUIController.ToggleWeather");
        Assert.Equal("Day", gui.WeatherText.text);
        Assert.Same(gui.dayMaterial, RenderSettings.skybox);
        Assert.True(AchievementStatus.isAchievementEarned("Weather Man"));

        Light light = GameObject.FindGameObjectWithTag("TrainLight").GetComponent<Light>();
        // The lights start off, so one click is expected to switch the TrainLight on.
        Host.Run("click GUIController.ToggleLights");
        Assert.True(light.enabled);
        // Key n is expected to switch straight between Night and Day, with the day skybox and no
        // fog after the second press.
        Host.Run("key n");
        Assert.Equal("Night", gui.WeatherText.text);
        Host.Run("key n");
        Assert.Equal("Day", gui.WeatherText.text);
        Assert.True(RenderSettings.skybox == gui.dayMaterial && !RenderSettings.fog);
        Host.Run("key n");
        Assert.Equal("Night", gui.WeatherText.text);
    }

    [Fact]
    public void EngineSoundFollowsSpeedAndHornAndBellPlay()
    {
        TrainController train = Start();
        SoundManager sound = train.MySoundManager[train.SelectedEngine];
        Assert.Same(sound.IdleSound, sound.GetComponent<AudioSource>().clip);
        // Three presses of d are expected to change the engine clip from idle to slow. One frame
        // later, the trundle volume should be 0.3 to three decimal places.
        Press("d", 3);
        Assert.Same(sound.SlowSound, sound.GetComponent<AudioSource>().clip);
        Host.Frames(1);
        Assert.Equal(0.3f, sound.TrainTrundleSound.volume, 3);
        // Seventeen more presses, twenty in all, are expected to bring the fast clip and, one
        // frame later, a large-smoke emission rate of 55 to one decimal place.
        Press("d", 17);
        Assert.Same(sound.FastSound, sound.GetComponent<AudioSource>().clip);
        Host.Frames(1);
        Assert.Equal(55f, GameObject.FindGameObjectWithTag("SmokeLarge").GetComponent<ParticleSystem>().emissionRate, 1);
        // Ctrl and b are checked through the last clip sent to PlayOneShot on the horn source.
        Press("ctrl");
        Assert.Same(sound.HornSound, sound.HornSoundSource.lastOneShot);
        Press("b");
        Assert.Same(sound.BellSound, sound.HornSoundSource.lastOneShot);

        // Reversing turns the engine's own steam, not the opposite train's
        PlayerPrefs.SetString("OppositeTrain", "True");
        train = Start();
        Transform steam = train.Engines[9].GetComponentInChildren<ParticleSystem>().transform;
        Transform otherSteam = Scenes.Current.OppositeTrain.Engines[9].GetComponentInChildren<ParticleSystem>().transform;
        // After three presses of a, only the player's engine 9 has its steam turned. The opposite
        // train's engine 9 is expected to keep zero local angles.
        Press("a", 3);
        Host.Frames(1);
        Assert.NotEqual(Vector3.zero, steam.localEulerAngles);
        Assert.Equal(Vector3.zero, otherSteam.localEulerAngles);
    }

    [Fact]
    public void UncoupledCarsStayAndCoupleAgainWhenDrivenOnto()
    {
        TrainController train = Start();
        Press("d", 5);
        Host.Wait(2);
        // The cars are uncoupled after 2 seconds of driving at the speed from five presses of d.
        Host.Run("click CoupleController.ToggleCouple");
        float left = train.Carts[0].Distance;
        Host.Wait(3);
        // Over the next 3 seconds, the first car is expected to stay put to one decimal place
        // while the engine pulls more than 20 units ahead.
        Assert.Equal(left, train.Carts[0].Distance, 1);
        Assert.True(train.SplineCurvy.Distance > left + 20);
        // Ten presses of a reverse the train. Driving back for 15 seconds is expected to recouple
        // the cars and push the first car more than 1 unit back from where it was left.
        Press("a", 10);
        Host.Wait(15);
        Assert.True(train.GetComponent<CoupleController>().IsCoupled);
        Assert.True(train.Carts[0].Distance < left - 1);
    }

    [Fact]
    public void PointsSendTheTrainOntoTheUpperTrack()
    {
        TrainController train = Start();
        // The points are switched before the train sets off. Within 20 seconds the engine is
        // expected to be on UpperSpline, and 3 seconds later the first car.
        Host.Run("click ConnectionController.ToggleTrack");
        Press("d", 10);
        Host.Wait(20);
        Assert.Equal("UpperSpline", train.SplineCurvy.Spline.name);
        Host.Wait(3);
        Assert.Equal("UpperSpline", train.Carts[0].Spline.name);
    }

    [Fact]
    public void DerailOnACurveAtTopSpeedAndRecover()
    {
        TrainController train = Start();
        // Crashes is a static count, so the check compares it with its value before this run
        // rather than expecting a fixed number.
        int crashes = TrainController.Crashes;
        // Forty presses of d are expected to take the train to top speed and derail it on a curve
        // within 6 seconds. Derailing disables the spline walker and shows the label. Five seconds
        // later the walker runs again and the label is gone.
        Press("d", 40);
        Host.Wait(6);
        Assert.False(train.SplineCurvy.enabled);
        Assert.Contains("labels: Derailed!", Host.Screen());
        Assert.Equal(crashes + 1, TrainController.Crashes);
        Host.Wait(5);
        Assert.True(train.SplineCurvy.enabled);
        Assert.DoesNotContain("Derailed!", Host.Screen());
    }

    [Fact]
    public void PassengersBoardAtTheStationWithTheDoorOpen()
    {
        Start();
        // After two presses of c and 5 seconds of driving, no passenger is expected until the door
        // is opened. Five seconds after opening, passengers are tagged in the scene.
        Press("c", 2);
        Host.Wait(5);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Passenger"));
        Host.Run("click TrainController.ToggleDoorOpen");
        Host.Wait(5);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Passenger"));
    }

    [Fact]
    public void DoubleEngineShowsOrFallsBackToOff()
    {
        TrainController train = Start();
        var doubles = Object.FindObjectOfType<DoubleEngineController>();
        // Three presses of w select engine 12. Its double engine is expected to show when the
        // toggle is clicked.
        Press("w", 3);
        Assert.Equal(12, train.SelectedEngine);
        Host.Run("click DoubleEngineController.ToggleDoubleEngine");
        Assert.True(doubles.DoubleEngineEnabled);
        Assert.True(doubles.DoubleEngines[12].gameObject.activeSelf);
        // With one more press, engine 13 is selected. Clicking the toggle there is expected to
        // leave the double engine off.
        Press("w");
        Host.Run("click DoubleEngineController.ToggleDoubleEngine");
        Assert.False(doubles.DoubleEngineEnabled);
    }

    [Fact]
    public void ShuntingCarCouplesAndFollows()
    {
        // In the Shunting1 level, driving forward for 15 seconds is expected to couple the first
        // shunting car behind the train and link the second car's spacer to it.
        TrainController train = Start("Shunting1");
        var car = GameObject.Find("ShuntingCar0").GetComponent<ShuntingController>();
        Press("d", 5);
        Host.Wait(15);
        Assert.True(car.BackCoupledToTrain);
        var next = GameObject.Find("ShuntingCar1").GetComponent<FlexibleCarSpacer>();
        Assert.Same(car.MyFlexibleCarSpacer, next.BackCoupledTo);
        // Once coupled, the car's lead over the engine should hold to one decimal place for 3
        // seconds, with the next car 10 units further along.
        float gap = car.MyWalker.Distance - train.SplineCurvy.Distance;
        Host.Wait(3);
        Assert.Equal(gap, car.MyWalker.Distance - train.SplineCurvy.Distance, 1);
        Assert.Equal(car.MyWalker.Distance + 10, next.MyWalker.Distance, 1);
    }

    [Fact]
    public void SignalsTurnRedAsTheTrainPassesAndGreenAfter()
    {
        TrainController train = Start();
        var signal = Object.FindObjectOfType<SignalSwitcher>();
        var signalNew = Object.FindObjectOfType<SignalSwitcherNew>();
        // The new-style signal starts green, with its third signal object off.
        Assert.True(signalNew.GreenLight.activeSelf && !signalNew.RedLight.activeSelf && !signalNew.Signals[2].activeSelf);
        // Moving the engine to distance 840 and driving for 8 seconds is expected to take it past
        // both signals, turning them red. Braking then waiting 25 seconds is expected to turn both
        // green again.
        train.SplineCurvy.Distance = 840;
        Press("d", 5);
        Host.Wait(8);
        Assert.True(signal.SignalRed.gameObject.activeSelf && !signal.SignalGreen.gameObject.activeSelf);
        Assert.True(signalNew.RedLight.activeSelf && !signalNew.GreenLight.activeSelf);
        Host.Run("click GUIController.Breaks");
        Host.Wait(25);
        Assert.True(signal.SignalGreen.gameObject.activeSelf && signalNew.GreenLight.activeSelf);

        // In 2-player mode the opposite train turns them red as it passes
        PlayerPrefs.SetString("OppositeTrain", "True");
        Start();
        signalNew = Object.FindObjectOfType<SignalSwitcherNew>();
        // This time the player's train is not driven, so only the opposite train can have turned
        // the signals red within 20 seconds.
        Host.Wait(20);
        Assert.True(signalNew.RedLight.activeSelf && Object.FindObjectOfType<SignalSwitcher>().SignalRed.gameObject.activeSelf);
    }

    [Fact]
    public void RoadCarStandsWhileTheTrainIsAtTheCrossing()
    {
        TrainController train = Start();
        var road = Object.FindObjectOfType<CarRailCrossingController>();
        Host.Wait(1);
        // With the train at its start, the road car runs at speed 5.
        Assert.Equal(5f, road.myWalker.Speed);
        // Writing Distance moves the engine at once. One second after it is put at 750, the road
        // car is expected to stand, and one second after it is put back at 150, to run again.
        train.SplineCurvy.Distance = 750;
        Host.Wait(1);
        Assert.Equal(0f, road.myWalker.Speed);
        train.SplineCurvy.Distance = 150;
        Host.Wait(1);
        Assert.Equal(5f, road.myWalker.Speed);
        // The engine 47 past the crossing, its last car on it
        train.SplineCurvy.Distance = 798;
        Host.Wait(1);
        Assert.Equal(0f, road.myWalker.Speed);
    }

    [Fact]
    public void ScenerySeenNearAndFencesGoneBelowHigh()
    {
        Start();
        // After one second, at the default performance level, only the near tree exists and the
        // Fences object has no children. The window's renderer is expected to be on only while the
        // engine is at 1150.
        Host.Wait(1);
        Assert.True(GameObject.Find("TreeNear") != null);
        Assert.Null(GameObject.Find("TreeFar"));
        Assert.False(GameObject.Find("Window").GetComponent<Renderer>().enabled);
        Assert.Equal(0, GameObject.Find("Fences").transform.childCount);
        Scenes.Current.Train.SplineCurvy.Distance = 1150;
        Host.Wait(0.1f);
        Assert.True(GameObject.Find("Window").GetComponent<Renderer>().enabled);
        Scenes.Current.Train.SplineCurvy.Distance = 150;
        Host.Wait(0.1f);
        Assert.False(GameObject.Find("Window").GetComponent<Renderer>().enabled);

        // With PerformanceLevel set to High, the near fence is expected to appear, but the far one
        // is not.
        PlayerPrefs.SetString("PerformanceLevel", "High");
        Start();
        Host.Wait(1);
        Assert.True(GameObject.Find("FenceNear").activeSelf);
        Assert.Null(GameObject.Find("FenceFar"));
    }

    [Fact]
    public void EditorPlacesUndoesSavesAndReloadsItemsAndTerrain()
    {
        Host.Start("Menu3d");
        // NextTrack moves the selection to track index 1 before the editor opens. The two frames
        // let the scene change take effect.
        Host.Run("click TrackSelector.NextTrack");
        Host.Run("click TrackSelector.StartCustomizationLevel");
        Host.Frames(2);
        Assert.Equal("CustomEnvironment", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        var editor = Object.FindObjectOfType<CustomEnvironment>();
        Assert.Equal(1, editor.TrackIndex);

        foreach (var x in new[] { 600, 700 })
        {
            // Each placement is a down, hold and up at the same point, so x 600 and x 700 give two
            // objects. One undo leaves one, and the counter shows 1/100.
            Host.Run($"mouse {x} 300 down");
            Host.Run($"mouse {x} 300 hold");
            Host.Run($"mouse {x} 300 up");
        }
        Assert.Equal(2, editor.PlacedObjectsPosition.Count);
        Host.Run("click CustomEnvironment.UndoPlacement");
        Assert.Single(editor.PlacedObjectsPosition);
        Assert.Equal("1/100", editor.ObjectCounter.text);

        Host.Run("click CustomEnvironment.ToggleTerrainEditMode");
        // Holding the mouse in terrain mode for one second is expected to raise the ground.
        // Leaving terrain mode saves the heights under TER2 keys.
        Host.Run("mouse 640 300 down");
        Host.Wait(1);
        Host.Run("mouse 640 300 up");
        Host.Run("click CustomEnvironment.ToggleTerrainEditMode");
        // Every key of a 256 by 256 grid is scanned, splitting i into i / 256 and i % 256. For
        // example, i = 257 reads TER2-1-1, and at least one height must be above 0.
        Assert.Contains(Enumerable.Range(0, 256 * 256), i => PlayerPrefs.GetFloat("TER2-" + i / 256 + "-" + i % 256) > 0);

        Host.Run("click CustomEnvironment.ToggleEditPlayMode");
        Host.Frames(2);
        Assert.False(editor.EditMode);
        // After reloading the scene, one placed position and one ModifyPrefab under the
        // environment parent are expected back.
        Host.Run("scene CustomEnvironment");
        editor = Object.FindObjectOfType<CustomEnvironment>();
        Assert.Single(editor.PlacedObjectsPosition);
        Assert.Single(editor.EnvironmentParentObject.GetComponentsInChildren<ModifyPrefab>());
    }

    [Fact]
    public void ClearAllEnvironmentsRemovesSavedPlacements()
    {
        // The keys cover placed objects, track markers and terrain, including the far corner index
        // 255-255. Save writes them to the preferences file.
        PlayerPrefsX.SetVector3("PlacedObjectsPosition3-2", new Vector3(1, 2, 3));
        PlayerPrefsX.SetBool("PlacedObjectsRotate3-2", true);
        PlayerPrefs.SetInt("PlacedObjectsIndex3-2", 7);
        PlayerPrefsX.SetVector3("TrackMarkerPosition1-2", Vector3.one);
        PlayerPrefs.SetString("TrackMarkerSplineName1-2", "MainSpline");
        PlayerPrefs.SetFloat("TER4-255-255", 0.5f);
        Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("PlacedObjectsPosition3-2"));
        Assert.True(PlayerPrefsX.GetBool("PlacedObjectsRotate3-2"));
        PlayerPrefs.Save();
        // The click command is supplied through standard input for Program.Main, started on
        // Menu3d. Reload then drops the in-memory values and rereads the file, so the checks see
        // what was written to the file, not what is left in memory.
        System.Console.SetIn(new System.IO.StringReader("click TrackSelector.ClearAllEnvironments\n"));
        Program.Main(new[] { "Menu3d" });
        PlayerPrefs.Reload();
        foreach (string key in new[] { "PlacedObjectsPosition3-2", "PlacedObjectsRotate3-2", "PlacedObjectsIndex3-2", "TrackMarkerPosition1-2", "TrackMarkerSplineName1-2", "TER4-255-255" })
            Assert.False(PlayerPrefs.HasKey(key), key);
    }

    [Fact]
    public void AdSceneGoesOnToTheRequestedLevelOrTheMenu()
    {
        Host.Start("AdScene");
        // With no LevelRequested, AdScene is expected to go on to Menu3d. A request of 2 is
        // expected to load Metro.
        Assert.Equal("Menu3d", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        PlayerPrefs.SetInt("LevelRequested", 2);
        Host.Run("scene AdScene");
        Assert.Equal("Metro", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ScoreCrashesAndDistanceShownAndPosted()
    {
        PlayerPrefs.SetInt("Crashes", 3);
        PlayerPrefs.SetInt("DistanceTraveled", 100);
        Host.Start("Menu3d");
        // The menu shows the stored Crashes and DistanceTraveled. PostAllScores is expected to
        // report three scores to the PlayGames platform.
        Assert.Contains("CrashesText=Crashes:3", Host.Screen());
        Assert.Contains("DistanceText=Distance:100 km", Host.Screen());
        Host.Run("click ShareScore.PostAllScores");
        Assert.Equal(3, GooglePlayGames.PlayGamesPlatform.Instance.Reported.Count);
        // The sign-in failed, so the next posts try it again
        var signIn = new SignInCounter();
        // With a platform that refuses every sign-in, each of the three scores in a post is
        // expected to try signing in again, giving three attempts.
        Social.Active = signIn;
        Host.Run("click ShareScore.PostAllScores");
        Assert.Equal(3, signIn.Attempts);

        // With Metric set to False, 100 km is 62.1 miles and is expected to show as 62 mi.
        PlayerPrefs.SetString("Metric", "False");
        Host.Run("scene Menu3d");
        Assert.Contains("DistanceText=Distance:62 mi", Host.Screen());
    }

    [Fact]
    public void AchievementsAndEngineRecordsAreKept()
    {
        TrainController train = Start();
        // Uncoupling earns Decoupler. The first ChangeCamera click goes inside the cab of engine 9
        // and records ACInsideEngine9 as True. Escape then leaves the level.
        Host.Run("click CoupleController.ToggleCouple");
        Assert.True(AchievementStatus.isAchievementEarned("Decoupler"));
        Host.Run("click GUIController.ChangeCamera");
        Assert.Equal("True", PlayerPrefs.GetString("ACInsideEngine9"));
        Press("escape");

        // Reload rereads the file, and clearing Initiated makes the achievements load again. The
        // checks therefore pass only if both records reached the file, with engine 10's inside
        // record still unset.
        PlayerPrefs.Reload();
        AchievementStatus.Initiated = false;
        train = Start();
        Assert.True(AchievementStatus.isAchievementEarned("Decoupler"));
        Assert.True(train.TrainInformation.TrainInformation[9].Inside);
        Assert.False(train.TrainInformation.TrainInformation[10].Inside);
    }

    [Fact]
    public void BackToMenuSavesAndLoadsTheMenu()
    {
        TrainController train = Start();
        // Escape after 30 seconds of driving is expected to return to Menu3d and store the
        // whole-number distance. Reload shows that Crashes and Score reached the file as well.
        Press("d", 10);
        Host.Wait(30);
        Press("escape");
        Assert.Equal("Menu3d", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal((int)TrainController.DistanceTraveled, PlayerPrefs.GetInt("DistanceTraveled"));
        PlayerPrefs.Reload();
        Assert.True(PlayerPrefs.HasKey("Crashes") && PlayerPrefs.HasKey("Score"));
    }

    [Fact]
    public void SceneHelpersOnTheFirstFrame()
    {
        var log = new System.IO.StringWriter();
        System.IO.TextWriter stderr = System.Console.Error;
        // Standard error is swapped for a buffer only while the scene starts, because Debug.Log
        // writes there and the Alpha Layers line is looked for in it.
        System.Console.SetError(log);
        Start();
        System.Console.SetError(stderr);
        Assert.Contains("Alpha Layers:2", log.ToString());
        // The Christmas tree is expected in December, or from 1 to 3 January. Since && binds
        // before ||, the day check applies to January only.
        Assert.Equal(System.DateTime.Now.Month == 12 || System.DateTime.Now.Month == 1 && System.DateTime.Now.Day < 4, GameObject.Find("ChristmasTree") != null);
        Assert.Equal(new Vector3(16.5f, 5, 17), GameObject.Find("Flag").transform.position);
        var buildings = GameObject.Find("Buildings");
        // The buildings are expected as one mesh made from three combined pieces, with Building0
        // no longer in the scene.
        Assert.Equal(3, buildings.GetComponent<MeshFilter>().mesh.combined.Count);
        Assert.Null(GameObject.Find("Building0"));
        Assert.Equal(Screen.width, GameObject.Find("Splash").GetComponent<GUITexture>().pixelInset.width);
    }

    [Fact]
    public void OppositeTrainMirrorsTheEngineAndLevelStartIsReported()
    {
        // The count taken before Start shows that loading the level sends exactly one analytics
        // event, and that its Scene value is FarmLand.
        int sent = UnityEngine.Analytics.Analytics.Sent.Count;
        TrainController train = Start();
        Assert.False(Scenes.Current.OppositeTrain.gameObject.activeSelf);
        Assert.Equal("FarmLand", UnityEngine.Analytics.Analytics.Sent.Last().data["Scene"]);
        Assert.Equal(sent + 1, UnityEngine.Analytics.Analytics.Sent.Count);

        PlayerPrefs.SetString("OppositeTrain", "True");
        train = Start();
        TrainController opposite = Scenes.Current.OppositeTrain;
        Assert.True(opposite.gameObject.activeSelf);
        // With OppositeTrain set to True, the opposite train is active and moves on its own within
        // a second. One frame after a press of w, it is expected to have the same engine selected
        // as the player's train.
        float start = opposite.SplineCurvy.Distance;
        Host.Wait(1);
        Assert.True(opposite.SplineCurvy.Distance > start);
        Press("w");
        Host.Frames(1);
        Assert.Equal(train.SelectedEngine, opposite.SelectedEngine);
    }
}

/// <summary>A sign-in service that counts the attempts and refuses each.</summary>
class SignInCounter : UnityEngine.SocialPlatforms.ISocialPlatform, UnityEngine.SocialPlatforms.ILocalUser
{
    public int Attempts;
    public UnityEngine.SocialPlatforms.ILocalUser localUser => this;
    /// <summary>
    /// Every sign-in is counted and then refused by calling back with false. ReportScore also
    /// answers false.
    /// </summary>
    public void Authenticate(System.Action<bool> callback) { Attempts++; callback(false); }
    public void ReportScore(long score, string board, System.Action<bool> callback) => callback(false);
    public void ShowLeaderboardUI() { }
}
