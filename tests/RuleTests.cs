/*
 * Drives game scenes through Host commands (keys, clicks, mouse, touch and axis input) and then
 * asserts on the resulting state: train speed, which spline it is on, crashes, points, doors, car
 * sets, coupling, culling, terrain editing, cameras and the environment editor. Every test
 * inherits GameTest, whose constructor wipes the preferences file and all objects, so any
 * PlayerPrefs a test needs are written before it loads a scene. Highest scans terrain heights, and
 * ScreenPoint projects a world point to pixels so mouse commands can land on a placed object.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the game's features rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void SpeedStopsHalfAStepOverTheCapAndTheSliderDeadZoneHoldsTheTrain()
    {
        TrainController train = Start();
        // Forty-five presses of d run past the cap, and the speed settles at 40.5, so this
        // expectation depends on both the step size and the cap.
        Press("d", 45);
        Assert.Equal(40.5f, train.SplineCurvy.Speed);

        // Start loads the scene afresh, so the train reference is taken again.
        train = Start();
        Press("d");
        // With the Slider preference not set to False, one press followed by three seconds leaves
        // the speed at 0 and the train short of distance 152.
        Host.Wait(3);
        Assert.Equal(0f, train.SplineCurvy.Speed);
        Assert.True(train.SplineCurvy.Distance < 152);
    }

    [Fact]
    public void SpaceStopsAndRestartsTheTrainStepByStepWithoutTheSlider()
    {
        // The preference is written before Start, so the scene loads with the slider off.
        PlayerPrefs.SetString("Slider", "False");
        TrainController train = Start();
        Press("d");
        Assert.Equal(1f, train.SplineCurvy.Speed);
        Press("space");
        // Space halves the speed within 0.3 s and reaches 0 after another second. A second space
        // climbs back through 0.5 to the earlier speed of 1.
        Host.Wait(0.3f);
        Assert.Equal(0.5f, train.SplineCurvy.Speed);
        Host.Wait(1);
        Assert.Equal(0f, train.SplineCurvy.Speed);
        Press("space");
        Host.Wait(0.3f);
        Assert.Equal(0.5f, train.SplineCurvy.Speed);
        Host.Wait(1);
        Assert.Equal(1f, train.SplineCurvy.Speed);
    }

    [Fact]
    public void CurvesAreSafeBelowTopSpeedLessTwo()
    {
        TrainController train = Start();
        // Thirty-seven presses keep the speed under the curve limit, and 25 seconds give the train
        // time to run through curves. A still-enabled walker and zero crashes show it stayed on
        // the track.
        Press("d", 37);
        Host.Wait(25);
        Assert.True(train.SplineCurvy.enabled);
        Assert.Equal(0, TrainController.Crashes);
    }

    [Fact]
    public void StopperCrashSetsTheTrainBackOnTheBranch()
    {
        TrainController train = Start();
        // With the points toggled, forward running takes the train onto the branch, and after 47 s
        // it has hit the stopper.
        Host.Run("click ConnectionController.ToggleTrack");
        Press("d", 10);
        Host.Wait(47);
        Assert.True(train.GetComponent<CrashHandler>().TrackEndCrash);
        Assert.Contains("Crashed!", Host.Screen());
        // Five seconds later the train is back on UpperSpline, short of distance 130.
        Host.Wait(5);
        Assert.Equal("UpperSpline", train.SplineCurvy.Spline.name);
        Assert.True(train.SplineCurvy.Distance < 130);
    }

    [Fact]
    public void TheTrainBacksOffTheBranchOntoTheMainTrackAndStaysOnItWithThePointsStraight()
    {
        TrainController train = Start();
        Host.Run("click ConnectionController.ToggleTrack");
        Press("d", 10);
        Host.Wait(20);
        Assert.Equal("UpperSpline", train.SplineCurvy.Spline.name);
        // Reversing with a brings the train off the branch onto MainSpline, below distance 300.
        Press("a", 20);
        Host.Wait(15);
        Assert.Equal("MainSpline", train.SplineCurvy.Spline.name);
        Assert.True(train.SplineCurvy.Distance < 300);

        // The second toggle sets the points straight, so forward running now carries the train
        // past 300 while it stays on MainSpline.
        Host.Run("click ConnectionController.ToggleTrack");
        Press("d", 20);
        Host.Wait(20);
        Assert.Equal("MainSpline", train.SplineCurvy.Spline.name);
        Assert.True(train.SplineCurvy.Distance > 300);
    }

    [Fact]
    public void PointsAreRefusedWhileAMovingCoupledShuntingCarStraddlesTheJunction()
    {
        TrainController train = Start();
        Scenes.BuildShuntingCars(train, Scenes.Current.MainSpline);
        var connection = Object.FindObjectOfType<ConnectionController>();
        connection.ShuntingCars = GameObject.FindGameObjectsWithTag("ShuntingCar");
        var car = connection.ShuntingCars[0].GetComponent<FlexibleCarSpacer>();
        car.BackCoupledTo = connection.ShuntingCars[1].GetComponent<FlexibleCarSpacer>();
        // A coupled car at distance 290 with a nonzero speed is the straddling case that
        // CanSwitchTrack refuses. The train is placed at 310.
        car.MyWalker.Distance = 290;
        car.MyWalker.Speed = 1;
        train.SplineCurvy.Distance = 310;

        Assert.False(connection.CanSwitchTrack());
        // The refused click leaves the train tagged MainTrack and shows the disabled image.
        Host.Run("click ConnectionController.ToggleTrack");
        Assert.Equal("MainTrack", train.SplineCurvy.AdditionalTags);
        Assert.True(connection.DisabledImage.gameObject.activeSelf);

        // Stopping the car is all it takes for switching to be allowed again.
        car.MyWalker.Speed = 0;
        Assert.True(connection.CanSwitchTrack());
    }

    [Fact]
    public void TheDoorShutsWhenTheTrainMovesAndNoPassengerBoards()
    {
        TrainController train = Start();
        Press("c", 2);
        Host.Run("click TrainController.ToggleDoorOpen");
        // Moving off closes the door. After five seconds no passenger exists, and SpawnPassenger
        // reports false.
        Press("d", 3);
        Assert.False(train.DoorOpen);
        Host.Wait(5);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Passenger"));
        Assert.False(train.SpawnPassenger());
    }

    [Fact]
    public void FreightCarsCarryNoPassengers()
    {
        TrainController train = Start();
        // After w and an opened door, five seconds pass without a single passenger appearing.
        Press("w");
        Host.Run("click TrainController.ToggleDoorOpen");
        Host.Wait(5);
        Assert.False(train.IsPassengerTrain());
        Assert.Empty(GameObject.FindGameObjectsWithTag("Passenger"));
    }

    [Fact]
    public void CarSetsWrapPastTheLastAndKidsSceneKeepsItsOwn()
    {
        TrainController train = Start();
        float score = TrainController.Score;
        // Pressing c at index 43 wraps to 0 and adds 1 to the score.
        train.CarIndex = 43;
        Press("c");
        Assert.Equal(0, train.CarIndex);
        Assert.Equal(score + 1, TrainController.Score);
        // Twenty-four more presses end at 26 rather than 24, so the index does not always move by
        // one.
        Press("c", 24);
        Assert.Equal(26, train.CarIndex);

        // In KidsScene the index stays at 24 or 25 across three presses.
        train = Start("KidsScene");
        for (int i = 0; i < 3; i++)
        {
            Press("c");
            Assert.InRange(train.CarIndex, 24, 25);
        }
    }

    [Fact]
    public void CouplingAtRestIsImmediateAndBackCouplingCountsTowardItsMaster()
    {
        TrainController train = Start();
        var couple = train.GetComponent<CoupleController>();
        // With the train at rest, a single click couples it at once.
        Host.Run("click CoupleController.ToggleCouple");
        Assert.True(couple.IsCoupled);

        // Starting the count at 24 means one BackCouple call is expected to earn Back Couple
        // Master. That call also clears the front coupling.
        AchievementStatus.BackCoupleCount = 24;
        couple.BackCouple();
        Assert.True(couple.IsBackCoupled && !couple.IsCoupled);
        Assert.True(AchievementStatus.isAchievementEarned("Back Couple Master"));
    }

    [Fact]
    public void VeryHighPerformanceDoublesTheCullDistance()
    {
        PlayerPrefs.SetString("PerformanceLevel", "Very High");
        Start();
        // The test waits a second after loading before it reads DistanceCull's distance and checks
        // the near fence.
        Host.Wait(1);
        Assert.Equal(400d, Object.FindObjectOfType<DistanceCull>().CullDistance);
        Assert.True(GameObject.Find("FenceNear").activeSelf);
    }

    static float Highest(TerrainData data, out int top)
    {
        // Samples are indexed [row, column], and the flat index i maps to row i/256 and column
        // i%256. For example, i = 513 is row 2, column 1. The strict > keeps the first maximum,
        // and an all-zero terrain returns 0 with top 0.
        float[,] heights = data.GetHeights(0, 0, 256, 256);
        float highest = 0;
        top = 0;
        for (int i = 0; i < 256 * 256; i++)
            if (heights[i / 256, i % 256] > highest) { highest = heights[i / 256, i % 256]; top = i; }
        return highest;
    }

    [Fact]
    public void TerrainRisesAndLowersWhereTheMouseHoldsAndResetFlattensIt()
    {
        Host.Start("CustomEnvironment");
        TerrainData data = Object.FindObjectOfType<TerrainPainter>().GetComponent<Terrain>().terrainData;
        // In edit mode, holding the mouse at 640,300 for a second raises the terrain.
        Host.Run("click CustomEnvironment.ToggleTerrainEditMode");
        Host.Run("mouse 640 300 down");
        Host.Wait(1);
        float raised = Highest(data, out int top);
        Assert.True(raised > 0);
        // Switching to lowering while the button is still held brings the peak down within 0.2 s.
        Host.Run("click CustomEnvironment.TerrainPainterSwitchDownMore");
        Host.Wait(0.2f);
        Host.Run("mouse 640 300 up");
        Assert.True(Highest(data, out _) < raised);

        // Reset flattens the terrain and saves 0 for the raised sample. The default of 1 makes a
        // missing key fail the check.
        Host.Run("click CustomEnvironment.TerrainPainterResetHeight");
        Assert.Equal(0f, Highest(data, out _));
        Assert.Equal(0f, PlayerPrefs.GetFloat("TER1-" + top / 256 + "-" + top % 256, 1));
    }

    [Fact]
    public void FreeCamerasTurnWithTheMouseAndTouch()
    {
        Start();
        Transform orbit = Object.FindObjectOfType<BetterMouseOrbit>().transform;
        Host.Run("mouse 640 360 hold");
        Quaternion before = orbit.rotation;
        // The orbit camera turns only while the mouse is held and Mouse X is nonzero.
        Host.Run("axis \"Mouse X\" 0.2");
        Assert.NotEqual(before, orbit.rotation);

        // Mouse X is zeroed before switching, so the cab check sees only touch input.
        Host.Run("axis \"Mouse X\" 0");
        Host.Run("click GUIController.ChangeCamera");
        Transform cab = Object.FindObjectOfType<TouchLook>().transform;
        before = cab.localRotation;
        // A 40-pixel touch drag turns the cab camera.
        Host.Run("touch 600 300 began");
        Host.Run("touch 640 300 moved");
        Assert.NotEqual(before, cab.localRotation);

        // Two fingers spread to twice their distance halve the top camera's size, mouse held or not
        Host.Run("touch 640 300 ended");
        Host.Run("click TrainController.TopCameraView");
        Camera top = Object.FindObjectOfType<TouchCamera>().camera;
        float size = top.orthographicSize;
        // The spread goes from 100 px to 200 px, and a frame after each set gives the camera first
        // the baseline and then the pinch.
        Input.SetMouse(0, new Vector3(600, 300, 0), true);
        Input.touches = new[] { new Touch { position = new Vector2(600, 300) }, new Touch { position = new Vector2(700, 300) } };
        Host.Frames(1);
        Input.touches = new[] { new Touch { position = new Vector2(550, 300) }, new Touch { position = new Vector2(750, 300) } };
        Host.Frames(1);
        Assert.Equal(size / 2, top.orthographicSize, 3);
    }

    /// <summary>Where the main camera shows a point, in pixels.</summary>
    static Vector3 ScreenPoint(Vector3 point)
    {
        Camera camera = Camera.main;
        // Dividing by local z gives the perspective projection, and sin/cos is the tangent of half
        // the vertical field of view. Scaling x by height/width corrects for aspect before [-1,1]
        // is mapped to pixels. A point straight ahead lands at the screen centre. Only points in
        // front of the camera (z > 0) make sense here.
        Vector3 local = camera.transform.InverseTransformDirection(point - camera.transform.position);
        float tan = Mathf.Sin(camera.fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(camera.fieldOfView * Mathf.Deg2Rad / 2);
        return new Vector3((local.x / local.z / tan * Screen.height / Screen.width + 1) / 2 * Screen.width, (local.y / local.z / tan + 1) / 2 * Screen.height, 0);
    }

    [Fact]
    public void EditorPicksUpRotatesChangesGroundClearsAndGoesBackToTheMenu()
    {
        Host.Start("CustomEnvironment");
        var editor = Object.FindObjectOfType<CustomEnvironment>();
        // A click on empty ground places an object, which becomes the first entry in UndoStack.
        Host.Run("mouse 600 300 down");
        Host.Run("mouse 600 300 up");
        GameObject placed = editor.UndoStack[0];
        Vector3 seen = ScreenPoint(placed.transform.position);
        // Invariant formatting keeps a dot as the decimal separator whatever the culture.
        Host.Run(System.FormattableString.Invariant($"mouse {seen.x:F1} {seen.y:F1} down"));
        Assert.Same(placed, editor.CurrentItem);
        // Dragging to 700 and releasing drops the object to the right, and its new position
        // differs from the stored one.
        Host.Run("mouse 700 300 hold");
        Host.Run("mouse 700 300 up");
        Assert.True(placed.transform.position.x > 0 && editor.CurrentItem == null);
        Assert.NotEqual(editor.PlacedObjectsPosition[0], placed.transform.position);

        // Let go over the side panel, it stays held, and taking it again keeps it
        seen = ScreenPoint(placed.transform.position);
        Host.Run(System.FormattableString.Invariant($"mouse {seen.x:F1} {seen.y:F1} down"));
        // The x of 1200 is over the side panel.
        Host.Run("mouse 1200 300 up");
        // The point is recomputed because the object may have moved while held.
        seen = ScreenPoint(placed.transform.position);
        Host.Run(System.FormattableString.Invariant($"mouse {seen.x:F1} {seen.y:F1} down"));
        Assert.True(placed != null && editor.CurrentItem == placed);
        Host.Run("mouse 700 300 up");

        // Two fingers held spawn one blank target to follow, not one a frame
        Input.touches = new[] { new Touch { position = new Vector2(600, 300) }, new Touch { position = new Vector2(700, 300) } };
        // Three frames with two touches must still yield exactly one BlankTarget. Clearing the
        // touches and running a frame ends the gesture.
        Host.Frames(3);
        Assert.Single(GameObject.FindGameObjectsWithTag("BlankTarget"));
        Input.touches = new Touch[0];
        Host.Frames(1);

        Host.Run("click CustomEnvironment.ChangeRotation");
        Host.Run("click CustomEnvironment.NextPrefab");
        Host.Run("click CustomEnvironment.ClickOnPrefabs");
        // After ChangeRotation, the next prefab is placed with a yaw of 90°, checked to one
        // decimal.
        Assert.Equal(90f, editor.CurrentItem.transform.eulerAngles.y, 1);

        // ChangeTerrain switches the ground to Sand and makes Terrains[0] active, with Sand as its
        // second splat layer.
        Host.Run("click CustomEnvironment.ChangeTerrain");
        Assert.Equal("Sand", editor.GroundMaterial.mainTexture.name);
        Assert.Same(editor.Terrains[0], Terrain.activeTerrain.gameObject);
        Assert.Equal("Sand", Terrain.activeTerrain.terrainData.splatPrototypes[1].texture.name);

        // ClearAll empties the positions, resets the counter to 0/100 and removes Item0.
        Host.Run("click CustomEnvironment.ClearAll");
        Assert.Empty(editor.PlacedObjectsPosition);
        Assert.Equal("0/100", editor.ObjectCounter.text);
        Assert.Null(GameObject.Find("Item0"));

        // Escape leaves the editor for Menu3d.
        Host.Run("key escape");
        Assert.Equal("Menu3d", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
