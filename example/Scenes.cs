/*
 * Builds each scene in code when the engine loads it. Register maps every level name, and then the
 * ad, menu and editor scenes, to build indices and builder callbacks. A level build lays out two
 * closed loop splines and an upper branch joined at one control point, then adds two trains that
 * share one engine information object, plus signals, a road crossing, scenery, GUI and cameras,
 * and stores the key objects in Current. FillBlanks uses reflection to put placeholder objects
 * into engine-typed public fields that are still unassigned, so a field wired by hand must be set
 * before the call. The editor scene builds a full level first and then adds its own objects on
 * top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, laid out in code from blank placeholder objects and wired as the game's
/// scene files wire them (engine scenes and art are not part of this repository).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A level's index in this array is its registered build index, so FarmLand is 0 and
    /// CurvySandBox is 11; the ad, menu and editor scenes follow at 12 to 14.
    /// </summary>
    public static readonly string[] Levels = { "FarmLand", "AirportRun", "Metro", "Desert", "MountainTrail", "KidsScene", "IndianScene", "EnglishCountry", "City", "Subway", "Shunting1", "CurvySandBox" };
    /// <summary>
    /// Sizes the engine bodies, sound managers, engine information and double engines built for
    /// each train, so SelectedEngine must fall in 0 to 59.
    /// </summary>
    public const int EngineCount = 60;

    public static void Register()
    {
        for (int i = 0; i < Levels.Length; i++)
        {
            // Declared inside the loop body so each lambda captures its own level name and not the
            // last one.
            string name = Levels[i];
            Engine.RegisterScene(name, i, () => Level(name));
        }
        Engine.RegisterScene("AdScene", 12, AdScene);
        Engine.RegisterScene("Menu3d", 13, Menu);
        Engine.RegisterScene("CustomEnvironment", 14, CustomEnvironmentScene);
    }

    // ---- helpers ----

    public static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (tag != null) g.tag = tag;
        // Parenting with worldPositionStays false makes the next line's position local to the
        // parent; with no parent it is the world position.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// Makes an object that carries a component of type T and returns that component.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, Vector3 position = default, string tag = null) where T : Component =>
        Make(name, parent, position, tag, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Fills every unassigned public field of an engine object type with a blank object under the
    /// component's own object; cameras start switched off. Arrays get one blank each unless the
    /// length is given.
    /// </summary>
    public static void FillBlanks(Component c, Dictionary<string, int> lengths = null, params string[] skip)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Constants and the names passed in skip are left untouched; everything else public on
            // the instance is considered.
            if (skip.Contains(f.Name) || f.IsLiteral) continue;
            object value = f.GetValue(c);
            if (f.FieldType.IsArray)
            {
                Type element = f.FieldType.GetElementType();
                // An array is kept when it already has elements, and arrays of game types are not
                // blanked at all, so hand-wired arrays survive the call.
                if (value != null && ((Array)value).Length > 0 || !Blankable(element)) continue;
                // Takes the length from the lengths map by field name, otherwise 1; TrainCameras
                // with 7 gets blanks named TrainCameras0 to TrainCameras6.
                int length = lengths != null && lengths.TryGetValue(f.Name, out int n) ? n : 1;
                Array array = Array.CreateInstance(element, length);
                for (int i = 0; i < length; i++) array.SetValue(Blank(element, f.Name + i, c.transform), i);
                // A single field below is filled only when it is null or holds a destroyed engine
                // object, so fields assigned earlier are kept.
                f.SetValue(c, array);
            }
            else if (Blankable(f.FieldType) && (value == null || value is UnityEngine.Object o && !o))
                f.SetValue(c, Blank(f.FieldType, f.Name, c.transform));
        }
    }

    /// <summary>Engine objects, assets and components; the game's own components and canvases are wired by hand.</summary>
    static bool Blankable(Type t) =>
        t == typeof(GUIStyle) || t != typeof(Canvas) && typeof(UnityEngine.Object).IsAssignableFrom(t)
        && (!typeof(Component).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));

    /// <summary>
    /// Makes one placeholder for a field of type t. This is a new GUIStyle, a named instance from
    /// the parameterless constructor for engine types that are neither components nor GameObject,
    /// or a new object under the parent with a MeshRenderer.
    /// </summary>
    static object Blank(Type t, string name, Transform parent)
    {
        if (t == typeof(GUIStyle)) return new GUIStyle();
        if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
        GameObject g = Make(name, parent, default, null, typeof(MeshRenderer));
        if (t == typeof(GameObject)) return g;
        if (t == typeof(Transform)) return g.transform;
        // A Selectable placeholder gets an Image beside it before the Selectable itself is added.
        if (typeof(Selectable).IsAssignableFrom(t)) g.AddComponent<Image>();
        // Reuses a component already on the object, such as the MeshRenderer for a Renderer field,
        // and adds one otherwise.
        Component c = g.GetComponent(t) ?? g.AddComponent(t);
        // Camera placeholders start inactive, and Screen's camera fallback looks only at active
        // objects, so it passes over them.
        if (c is Camera) g.SetActive(false);
        return c;
    }

    /// <summary>A spline through the given points, each control point named CP0000, CP0001, ...</summary>
    public static CurvySpline Spline(string name, bool closed, params Vector3[] points)
    {
        // Control points are added as children in the order given, so ControlPoints[i] is
        // points[i]; BuildLevel's junction and stopper rely on those indices.
        var spline = Add<CurvySpline>(name);
        spline.Closed = closed;
        for (int i = 0; i < points.Length; i++)
            spline.ControlPoints.Add(Add<CurvySplineSegment>("CP" + i.ToString("0000"), spline.transform, points[i]));
        return spline;
    }

    static SplineWalkerDistance Walker(GameObject g, CurvySpline spline, float distance)
    {
        // Starts g at the given distance along the spline, with its position and facing taken from
        // the spline there, so the object does not jump on its first step.
        var walker = g.AddComponent<SplineWalkerDistance>();
        walker.Spline = spline;
        walker.Distance = distance;
        walker.transform.position = spline.PointAt(distance, out Vector3 direction);
        walker.transform.rotation = Quaternion.LookRotation(direction);
        return walker;
    }

    /// <summary>
    /// A loop: a stadium 400 long with two half circles of the given radius about z 80, in 15
    /// degree steps. The main loop (radius 80) starts at the origin heading +x, and its point at
    /// x 300 joins the start of the upper branch; the opposite train runs round it at radius 90.
    /// </summary>
    static Vector3[] Loop(float radius)
    {
        var points = new List<Vector3>();
        // Each run stops before its end value so no point repeats: 4 bottom, 12 right, 4 top and
        // 12 left give 32 points. For radius 80, index 3 is (300, 0, 0), the junction with the
        // upper branch; the top straight lies at z 160.
        for (int x = 0; x < 400; x += 100) points.Add(new Vector3(x, 0, 80 - radius));
        for (int a = -90; a < 90; a += 15) points.Add(new Vector3(400 + radius * Mathf.Cos(a * Mathf.Deg2Rad), 0, 80 + radius * Mathf.Sin(a * Mathf.Deg2Rad)));
        for (int x = 400; x > 0; x -= 100) points.Add(new Vector3(x, 0, 80 + radius));
        for (int a = 90; a < 270; a += 15) points.Add(new Vector3(radius * Mathf.Cos(a * Mathf.Deg2Rad), 0, 80 + radius * Mathf.Sin(a * Mathf.Deg2Rad)));
        return points.ToArray();
    }

    // ---- level scenes ----

    /// <summary>The objects of a level that tests and other scenes reach for.</summary>
    public class LevelParts
    {
        /// <summary>
        /// MainSpline is the radius-80 loop, OppositeSpline the radius-90 loop and UpperSpline the
        /// open branch.
        /// </summary>
        public CurvySpline MainSpline, UpperSpline, OppositeSpline;
        public TrainController Train, OppositeTrain;
        public GUIController Gui;
    }

    /// <summary>
    /// Set by each level build and by the editor scene; the ad and menu scenes leave the previous
    /// value in place.
    /// </summary>
    public static LevelParts Current;

    static void Level(string name)
    {
        Current = BuildLevel(name);
    }

    public static LevelParts BuildLevel(string name)
    {
        var parts = new LevelParts();
        // BuildGui later reads this skybox as the GUI's day material, so it must be set before
        // BuildGui runs.
        var day = new Material { name = "Day" };
        RenderSettings.skybox = day;
        RenderSettings.fog = false;
        Make("Sun", null, new Vector3(0, 200, 0), "SunLight", typeof(Light));

        CurvySpline main = parts.MainSpline = Spline("MainSpline", true, Loop(80));
        CurvySpline oppositeLoop = parts.OppositeSpline = Spline("OppositeSpline", true, Loop(90));
        // The branch starts at (300, 0, 0), the same place as main loop point 3, and ends at the
        // stopper's position.
        CurvySpline upper = parts.UpperSpline = Spline("UpperSpline", false,
            new Vector3(300, 0, 0), new Vector3(380, 0, -40), new Vector3(480, 0, -80), new Vector3(600, 0, -80));
        // Connects the two coincident points both ways under one tag, so either point leads to the
        // other.
        CurvySplineSegment junction = main.ControlPoints[3], branch = upper.ControlPoints[0];
        junction.ConnectionAny = branch;
        branch.ConnectionAny = junction;
        junction.ConnectionTag = branch.ConnectionTag = "UpperTrack";

        // Station beside the bottom straight, with door blockers and water for day and night
        Make("Station", null, new Vector3(200, 0, -8), "StationSpawnTrigger");
        // Two blockers beside the station, at x 190 and 200.
        for (int i = 0; i < 2; i++) Make("DoorBlocker" + i, null, new Vector3(190 + 10 * i, 0, -4), "DoorBlocker", typeof(MeshRenderer));
        Make("WaterDay", null, new Vector3(200, -1, 300), "WaterDay", typeof(MeshRenderer));
        // Night water starts with its renderer off, so only the day water shows.
        Make("WaterNight", null, new Vector3(200, -1, 300), "WaterNight", typeof(MeshRenderer)).GetComponent<Renderer>().enabled = false;

        bool subway = name == "Subway";
        // The player train starts at distance 150 on the main loop. The opposite train starts at
        // 700 on the outer loop and reuses the player's TrainInfo, so it has to be built second.
        LevelTrain train = BuildTrain(main, 150f, subway);
        parts.Train = train.Controller;
        parts.Gui = BuildGui(train);
        LevelTrain opposite = BuildTrain(oppositeLoop, 700f, subway, train.Controller.TrainInformation);
        opposite.Controller.SplineCurvy.Speed = 10f;
        parts.OppositeTrain = opposite.Controller;
        // The opposite train's double engines take the player's double engine controller as their
        // master.
        opposite.Doubles.MasterDoubleEngineController = train.Doubles;
        // BuildTrain's FillBlanks skips OppositeEngine, so both trains get this field only here,
        // and both point at the player's controller.
        train.Controller.OppositeEngine = opposite.Controller.OppositeEngine = train.Controller;

        // Stopper at the end of the upper branch
        var stopper = Add<StopperController>("Stopper", null, new Vector3(600, 0, -80));
        stopper.MyTrainController = train.Controller;
        // Only the player engine has a CrashHandler, added in BuildTrain.
        stopper.MyCrashHandler = train.Controller.GetComponent<CrashHandler>();
        // Branch point 3 is at (600, 0, -80), where the stopper stands.
        stopper.MySplinePoint = upper.ControlPoints[3].transform;

        // Signals on the top straight
        var signal = Add<SignalSwitcher>("Signal", null, new Vector3(200, 0, 165));
        // Both signals watch the opposite train's transform and get their lights as child objects.
        signal.SignalRed = Make("SignalRed", signal.transform).transform;
        signal.SignalGreen = Make("SignalGreen", signal.transform).transform;
        signal.SecondTrain = opposite.Controller.transform;
        var signalNew = Add<SignalSwitcherNew>("SignalNew", null, new Vector3(180, 0, 165));
        signalNew.RedLight = Make("RedLight", signalNew.transform);
        signalNew.GreenLight = Make("GreenLight", signalNew.transform);
        signalNew.Signals = new[] { signalNew.RedLight, signalNew.GreenLight, Make("YellowLight", signalNew.transform) };
        // A signal at rest shows green alone
        signalNew.RedLight.SetActive(false);
        // Signals[2] is the yellow light.
        signalNew.Signals[2].SetActive(false);
        signalNew.SecondTrain = opposite.Controller.transform;

        // Rail crossing on the top straight with a road car driving across it
        var crossing = Add<RailCrossing>("RailCrossing", null, new Vector3(300, 0, 160));
        // The road loop's x 300 side runs from z 135 to 185 and crosses the main loop's top
        // straight at z 160, where the crossing stands.
        CurvySpline road = Spline("RoadSpline", true, new Vector3(300, 0, 135), new Vector3(300, 0, 185), new Vector3(340, 0, 185), new Vector3(340, 0, 135));
        var roadCar = Make("RoadCar", null, new Vector3(300, 0, 135));
        var roadWalker = roadCar.AddComponent<SplineWalker>();
        roadWalker.Spline = road;
        roadWalker.Speed = 5f;
        var roadController = roadCar.AddComponent<CarRailCrossingController>();
        // The road car is told about this one crossing and drives its walker round the road loop
        // at speed 5.
        roadController.myWalker = roadWalker;
        roadController.allCrossings = new[] { crossing };

        // Fences and scenery culled by distance
        var fences = Add<FenceController>("Fences", null, new Vector3(0, 0, -20));
        // The fence controller follows the player train; one fence child is near the track and one
        // far from it.
        fences.Trains = train.Controller;
        Make("FenceNear", fences.transform, new Vector3(150, 0, 0));
        Make("FenceFar", fences.transform, new Vector3(-300, 0, 0));
        var scenery = Add<DistanceCull>("Scenery");
        // StationCamera1 exists only on the player train, which BuildTrain creates before this
        // line.
        scenery.StationCamera = train.Controller.StationCamera1.transform;
        Make("TreeNear", scenery.transform, new Vector3(160, 0, -30), "Tree");
        Make("TreeFar", scenery.transform, new Vector3(-500, 0, 500), "Tree");
        var house = Make("House", null, new Vector3(-200, 0, 80), null, typeof(MeshRenderer), typeof(BoxCollider), typeof(DistanceRenderer));
        // Each building has its own named mesh under the combining parent.
        house.GetComponent<DistanceRenderer>().MyPosition = house.transform;
        Make("Window", house.transform, Vector3.zero, null, typeof(MeshRenderer));

        // Scene helpers
        Add<HolidayController>("Holiday").ChristmasTree = Make("ChristmasTree", null, new Vector3(220, 0, -30));
        Make("Flag", null, new Vector3(10, 5, 10), null, typeof(FlagOffset));
        var combined = Make("Buildings", null, Vector3.zero, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(CombineMesh));
        for (int i = 0; i < 2; i++) Make("Building" + i, combined.transform, new Vector3(-50 - 20 * i, 0, 250), null, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Building" + i };
        Make("Splash", null, Vector3.zero, null, typeof(GUITexture), typeof(ResizeTexture));
        // The editor's scene has its track terrains instead of a level ground
        if (name != "CustomEnvironment")
        {
            // The ground's SplatTest points at its own Terrain, which holds the grass and sand
            // layers.
            var ground = Make("Ground", null, new Vector3(-500, -1, -500), "Ground", typeof(Terrain), typeof(SplatTest));
            ground.GetComponent<Terrain>().terrainData.splatPrototypes = SplatLayers();
            ground.GetComponent<SplatTest>().Ground = ground.GetComponent<Terrain>();
        }

        // Shunting cars need the player's CoupleController, so they are added after the train is
        // built.
        if (name == "Shunting1") BuildShuntingCars(train.Controller, main);
        return parts;
    }

    /// <summary>A terrain's two splat layers, grass and sand.</summary>
    static SplatPrototype[] SplatLayers() => new[] { new SplatPrototype { texture = new Texture2D { name = "Grass" } }, new SplatPrototype { texture = new Texture2D { name = "Sand" } } };

    /// <summary>The parts of one train.</summary>
    public class LevelTrain
    {
        public TrainController Controller;
        public DoubleEngineController Doubles;
    }

    /// <summary>
    /// A train on the spline at the distance; the opposite train shares the player's TrainInfo.
    /// The Subway level holds the R160 (engine 13) with its subway cars (set 2).
    /// </summary>
    static LevelTrain BuildTrain(CurvySpline main, float distance, bool subway, TrainInfo sharedInfo = null)
    {
        // A shared TrainInfo marks the opposite train. Its objects are untagged, its cars sit
        // under the engine, and it gets no engine information, coupler, crash handler, driver,
        // passengers or extra cameras.
        bool opposite = sharedInfo != null;
        var root = Make(opposite ? "OppositeTrains" : "Trains");
        // Only the player's engine is tagged Player.
        var engine = Make(opposite ? "OppositeEngine" : "Engine", root.transform, default, opposite ? "Untagged" : "Player");
        SplineWalkerDistance walker = Walker(engine, main, distance);
        var tc = engine.AddComponent<TrainController>();
        tc.IsOppositeTrain = opposite;
        tc.SplineCurvy = walker;
        if (subway)
        {
            // Engine 13 with car set 2 selects the Subways car set that is shown further down.
            tc.SelectedEngine = 13;
            tc.CarIndex = 2;
        }

        // Tender and cars, each on its own walker behind the engine; the opposite train's go with it.
        // The tender bodies and B units ride on the tender walker, shown only with the engines that pull them.
        Transform carParent = opposite ? engine.transform : root.transform;
        var tender = Make("Tender", carParent, default, opposite ? "Untagged" : "Cars");
        // The tender starts 10 units behind the engine.
        tc.TenderController = Walker(tender, main, distance - 10);
        tc.TenderTransform = tender.transform;
        foreach (FieldInfo f in typeof(TrainController).GetFields().Where(f => f.FieldType == typeof(Transform) && f.Name != "TenderTransform" && (f.Name.Contains("Tender") || f.Name.StartsWith("EmdF9B"))))
        {
            var body = Make(f.Name, tender.transform, default, null, typeof(MeshRenderer));
            body.SetActive(false);
            f.SetValue(tc, body.transform);
        }
        // Car i starts at distance - 10 - 8i; for the player at 150 that is 140, 132 and so on
        // down to 100, matching the spacer's distance of 8.
        var cars = new SplineWalkerDistance[6];
        for (int i = 0; i < cars.Length; i++)
            cars[i] = Walker(Make("Car" + (i + 1), carParent, default, opposite ? "Untagged" : "Cars", typeof(MeshRenderer)), main, distance - 10 - 8 * i);
        tc.Carts = cars;
        tc.CartTransforms = cars.Select(c => c.transform).ToArray();

        // Engines, each with its sound manager (a steam engine with its steam), and their information
        tc.Engines = new Transform[EngineCount];
        tc.MySoundManager = new SoundManager[EngineCount];
        // The opposite train keeps the player's TrainInformation array; only the player's build
        // creates it and fills one EngineInfo per slot.
        TrainInfo info = tc.TrainInformation = sharedInfo ?? Add<TrainInfo>("TrainInfo", root.transform);
        if (!opposite) info.TrainInformation = new EngineInfo[EngineCount];
        for (int i = 0; i < EngineCount; i++)
        {
            var body = Make("Engine" + i, engine.transform, default, null, typeof(MeshRenderer), typeof(AudioSource));
            // Only the body at SelectedEngine starts active.
            body.SetActive(i == tc.SelectedEngine);
            tc.Engines[i] = body.transform;
            // Every third engine (0, 3, …, 57) gets smoke and Steam set in its EngineInfo, and its
            // double engine slot is untagged instead of Blank.
            if (i % 3 == 0) Make("Smoke", body.transform, new Vector3(0, 4, 2), "SmokeLarge", typeof(ParticleSystem));
            var sound = body.AddComponent<SoundManager>();
            sound.EngineController = tc;
            FillBlanks(sound);
            tc.MySoundManager[i] = sound;
            if (opposite) continue;
            var ei = Add<EngineInfo>("EngineInfo" + i, info.transform);
            ei.EngineName = "Engine" + i;
            ei.CurvyTopSpeed = 40f;
            ei.BackCoupleDistance = 5f;
            ei.FrontCouplingDistance = 12f;
            ei.Steam = i % 3 == 0;
            info.TrainInformation[i] = ei;
        }

        // Car sets: the first car of each set rides on the first car; the set of CarIndex shows
        foreach (FieldInfo f in typeof(TrainController).GetFields().Where(f => f.FieldType == typeof(Transform[]) && f.GetValue(tc) == null))
        {
            var first = Make(f.Name + "0", cars[0].transform);
            first.SetActive(f.Name == (subway ? "Subways" : "UnionPacificBoxCars"));
            f.SetValue(tc, new[] { first.transform });
        }

        var animation = Make("Wheels", engine.transform, default, null, typeof(Animation));
        tc.TrainAnimations = new[] { animation };
        // The headlight starts switched off.
        Make("HeadLight", engine.transform, new Vector3(0, 2, 3), "TrainLight", typeof(Light)).GetComponent<Light>().enabled = false;

        var spacer = engine.AddComponent<CartSpacer>();
        spacer.trainController = tc;
        spacer.Carts = cars;
        spacer.Distance = 8f;
        // The rear coupler is 4 units behind the last car.
        spacer.RearCoupler = Make("RearCoupler", cars[5].transform, new Vector3(0, 0, -4)).transform;

        // Double engines on their own walkers, mostly tagged Blank (that engine has none)
        var doublesRoot = Make(opposite ? "OppositeDoubleEngines" : "DoubleEngines", root.transform, default, opposite ? "Untagged" : "DoubleEngine");
        var doubles = doublesRoot.AddComponent<DoubleEngineController>();
        doubles.trainController = tc;
        doubles.DoubleEngines = new Transform[EngineCount];
        for (int i = 0; i < EngineCount; i++)
        {
            // The Blank tag marks slots with no double engine; engines 0, 3, 6 and so on are
            // untagged.
            var de = Make("DoubleEngine" + i, doublesRoot.transform, default, i % 3 == 0 ? "Untagged" : "Blank");
            doubles.DoubleEngines[i] = de.transform;
            // Each double engine body starts 12 units behind the engine, so 138 for the player
            // train, matching its spacer distance.
            var deWalker = Walker(Make("Body", de.transform), main, distance - 12);
            var deSpacer = de.AddComponent<CartSpacer>();
            deSpacer.trainController = tc;
            deSpacer.DoubleEngine = true;
            deSpacer.Carts = new[] { deWalker };
            deSpacer.Distance = 12f;
            deSpacer.RearCoupler = deWalker.transform;
        }
        // Runs after DoubleEngines is set, so that array is kept and only the remaining
        // engine-typed fields are blanked.
        FillBlanks(doubles);

        if (!opposite)
        {
            var couple = engine.AddComponent<CoupleController>();
            FillBlanks(couple);
            var crash = engine.AddComponent<CrashHandler>();
            crash.SplineCurvy = walker;
            crash.Car0 = cars[0].gameObject;
            crash.TrainInformation = info;
            crash.Engine = tc;
            crash.coupleController = couple;
            FillBlanks(crash, null, "CarsWalker");
            var connection = root.AddComponent<ConnectionController>();
            connection.coupleController = couple;
            FillBlanks(connection);
            // The train's car spacer gets the connection controller made here, which is shared
            // with the coupler.
            spacer.connectionController = connection;
            var driver = Add<DriverController>("Driver", engine.transform, new Vector3(0, 2, 1));
            driver.MyTrainController = tc;
            driver.DriverModels = new[] { Make("DriverModel0", driver.transform), Make("DriverModel1", driver.transform) };
            var passengers = cars[0].gameObject.AddComponent<PassengerSpawn>();
            passengers.Engine = tc;
            passengers.FirstCar = true;
            passengers.doubleEngineController = doubles;
            // Passenger waits range from 2 to 4.
            passengers.minWait = 2;
            passengers.maxWait = 4;
            // Leaves DoorBlockers unset and gives each prefab field a blank object. The loop below
            // tags those objects Passenger and moves them under an inactive parent so they stay
            // hidden.
            FillBlanks(passengers, null, "DoorBlockers");
            var prefabs = Make("PassengerPrefabs", null);
            prefabs.SetActive(false);
            foreach (GameObject prefab in new[] { passengers.PassengerPrefab, passengers.Passenger2Prefab, passengers.Passenger3Prefab, passengers.Passenger4Prefab, passengers.Passenger5Prefab, passengers.Passenger6Prefab })
            {
                prefab.tag = "Passenger";
                prefab.transform.SetParent(prefabs.transform);
            }
        }

        // Cameras: the main one follows the train; the rest start switched off
        var mainCamera = Make("CameraMain", null, new Vector3(distance, 10, -30), "MainCamera", typeof(Camera));
        tc.CameraMain = mainCamera.GetComponent<Camera>();
        // The opposite train's camera loses the MainCamera tag in the else branch, leaving the
        // player's as the main camera.
        if (!opposite)
        {
            mainCamera.AddComponent<BetterMouseOrbit>().target = engine.transform;
            var groundCamera = Make("GroundCamera", null, new Vector3(250, 2, -20), null, typeof(Camera), typeof(GroundCamera));
            groundCamera.GetComponent<GroundCamera>().target = engine.transform;
            groundCamera.SetActive(false);
            tc.GroundCamera = groundCamera.GetComponent<Camera>();
            var top = Make("TopCamera", null, new Vector3(200, 300, 80), null, typeof(Camera), typeof(TouchCamera));
            top.GetComponent<TouchCamera>().camera = top.GetComponent<Camera>();
            top.SetActive(false);
            tc.TopCamera = top.GetComponent<Camera>();
            var station = Make("StationCamera1", null, new Vector3(200, 5, -40), null, typeof(Camera));
            station.SetActive(false);
            tc.StationCamera1 = station.GetComponent<Camera>();
        }
        else mainCamera.tag = "Untagged";
        // Runs after the cameras are set, so they are kept, and gives TrainCameras seven blanks.
        // The TouchLook loop that follows reads every Camera field whose name starts with Camera,
        // other than CameraMain and CameraRear, so those fields must be filled by now.
        FillBlanks(tc, new Dictionary<string, int> { { "TrainCameras", 7 } }, "SubwayStart", "SubwayExit", "OppositeEngine", "StationTriggers");
        // The cab and coach cameras look around by touch
        if (!opposite)
            foreach (FieldInfo f in typeof(TrainController).GetFields().Where(f => f.FieldType == typeof(Camera) && f.Name.StartsWith("Camera") && f.Name != "CameraMain" && f.Name != "CameraRear"))
                ((Camera)f.GetValue(tc)).gameObject.AddComponent<TouchLook>();
        return new LevelTrain { Controller = tc, Doubles = doubles };
    }

    /// <summary>
    /// Uses three canvases: the texts and two buttons on CanvasNew, the clock and speed button on
    /// Canvas, and the slider with the loading and achievement objects on CanvasShared.
    /// </summary>
    static GUIController BuildGui(LevelTrain train)
    {
        var gui = Add<GUIController>("GUI");
        gui.Train = train.Controller;
        Canvas old = Add<Canvas>("Canvas"), modern = Add<Canvas>("CanvasNew"), shared = Add<Canvas>("CanvasShared");
        gui.MyCanvas = old.gameObject;
        gui.MyCanvasNew = modern.gameObject;
        gui.MyCanvasShared = shared.gameObject;
        // Reuses the day skybox that BuildLevel set earlier.
        gui.dayMaterial = RenderSettings.skybox;
        gui.nightMaterial = new Material { name = "Night" };
        gui.rainMaterial = new Material { name = "Rain" };
        foreach (string name in new[] { "WeatherText", "LightsText", "CameraText", "CarsText", "EngineText", "MenuText" })
            typeof(GUIController).GetField(name).SetValue(gui, Add<Text>(name, modern.transform));
        gui.CurrentTime = Add<Text>("CurrentTime", old.transform);
        gui.SpeedSlider = Add<Slider>("SpeedSlider", shared.transform);
        // The slider gets background, fill and handle images as children.
        foreach (string part in new[] { "Background", "Fill", "Handle" }) Add<Image>(part, gui.SpeedSlider.transform);
        gui.WeatherButton = Make("WeatherButton", modern.transform, default, null, typeof(Image), typeof(Button));
        gui.CarsButton = Make("CarsButton", modern.transform, default, null, typeof(Image), typeof(Button));
        gui.ButtonSpeed = Make("ButtonSpeed", old.transform, default, null, typeof(Image), typeof(Button));
        gui.Rain = Make("Rain", train.Controller.transform).transform;
        // Rain, spotlights, loading and achievement objects start hidden.
        gui.Rain.gameObject.SetActive(false);
        gui.RainObjects = new[] { Make("RainDrops", null) };
        gui.Wipers = new[] { Make("Wiper", train.Controller.transform) };
        gui.SpotLights = new[] { Add<Light>("SpotLight", null, new Vector3(200, 10, -10)) };
        gui.SpotLights[0].gameObject.SetActive(false);
        gui.LoadingObject = Make("Loading", shared.transform);
        gui.LoadingObject.SetActive(false);
        gui.AchievementMessageGUI = Make("AchievementMessage", shared.transform);
        gui.AchievementMessageGUI.SetActive(false);
        // Runs last, so only the engine-typed fields not assigned above get blanks.
        FillBlanks(gui);
        return gui;
    }

    /// <summary>Shunting1: three shunting cars stand on the main track ahead of the train.</summary>
    public static void BuildShuntingCars(TrainController train, CurvySpline main)
    {
        // Cars start at 200, 210.2 and 220.4 along the main loop, ahead of the player engine at
        // 150. With a width of 10 and couplers 5 units either side, neighbouring couplers are 0.2
        // apart.
        for (int i = 0; i < 3; i++)
        {
            var car = Make("ShuntingCar" + i, null, default, "ShuntingCar");
            var walker = Walker(car, main, 200f + 10.2f * i);
            var spacer = car.AddComponent<FlexibleCarSpacer>();
            spacer.MyWalker = walker;
            spacer.MyTrainController = train;
            spacer.MyWidth = 10f;
            spacer.RearCoupler = Make("RearCoupler", car.transform, new Vector3(0, 0, -5)).transform;
            spacer.FrontCoupler = Make("FrontCoupler", car.transform, new Vector3(0, 0, 5)).transform;
            var shunting = car.AddComponent<ShuntingController>();
            shunting.MyWalker = walker;
            shunting.MyTrainController = train;
            // CoupleController exists only on the player engine, so train must be the player's
            // controller.
            shunting.MyCoupleController = train.GetComponent<CoupleController>();
            shunting.MyFlexibleCarSpacer = spacer;
            shunting.FrontCoupleDistance = 0.5f;
        }
    }

    // ---- menu, ad and editor scenes ----

    static void AdScene()
    {
        // The ad scene holds only the ad controller with its ID and a main camera.
        Add<AdController>("AdController").AdmobID = "interstitial";
        Make("Camera", null, default, "MainCamera", typeof(Camera));
    }

    static void Menu()
    {
        Make("Camera", null, default, "MainCamera", typeof(Camera));
        Canvas canvas = Add<Canvas>("MenuCanvas");
        var share = Add<ShareScore>("ShareScore");
        share.ScoreText = Add<Text>("ScoreText", canvas.transform);
        share.CrashesText = Add<Text>("CrashesText", canvas.transform);
        share.DistanceText = Add<Text>("DistanceText", canvas.transform);
        var tracks = Add<TrackSelector>("TrackSelector");
        tracks.PreviewImage = Add<Image>("TrackPreview", canvas.transform);
        tracks.TrackSprites = new[] { new Sprite { name = "Track1" }, new Sprite { name = "Track2" }, new Sprite { name = "Track3" } };
        // The preview starts on the first of the three track sprites.
        tracks.PreviewImage.sprite = tracks.TrackSprites[0];
    }

    static void CustomEnvironmentScene()
    {
        // Sets Current itself because this scene is registered directly and does not go through
        // Level; BuildLevel skips the level ground for this name.
        LevelParts level = Current = BuildLevel("CustomEnvironment");
        var editor = Add<CustomEnvironment>("CustomEnvironment", null, default, "CustomEnvironment");
        editor.MyTrain = level.Train;
        editor.myGUIController = level.Gui;
        editor.CustomEnvironmentObject = Make("CustomItems", null);
        editor.EnvironmentParentObject = Make("PrefabContainer", null).transform;
        editor.StartingPrefabPos = Make("StartingPrefabPos", null, new Vector3(200, 0, 80)).transform;
        // The editor's start position and its prefab start position are the same transform.
        editor.startingPosition = editor.StartingPrefabPos;
        var prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        editor.EnvironmentItems = new GameObject[3];
        for (int i = 0; i < editor.EnvironmentItems.Length; i++)
        {
            // Item 1 is tagged StationSpawnTrigger and the others Tree; only item 0 rotates on Z.
            var item = Make("Item" + i, prefabs.transform, default, i == 1 ? "StationSpawnTrigger" : "Tree", typeof(MeshRenderer), typeof(BoxCollider), typeof(cakeslice.Outline), typeof(PositionOffset), typeof(ModifyPrefab));
            item.GetComponent<PositionOffset>().RotateOnZ = i == 0;
            item.GetComponent<ModifyPrefab>().PrefabID = i;
            // Each item's ModifyPrefab carries its index as PrefabID and starts disabled.
            item.GetComponent<ModifyPrefab>().enabled = false;
            editor.EnvironmentItems[i] = item;
        }
        editor.EmptyPrefabItem = Make("BlankTarget", prefabs.transform, default, "BlankTarget");
        // Preview sprites are named after the items in the same order.
        editor.PrefabPreview = editor.EnvironmentItems.Select(g => new Sprite { name = g.name }).ToArray();
        editor.GroundTextures = new Texture[] { new Texture2D { name = "Grass" }, new Texture2D { name = "Sand" } };
        // Ten undo slots.
        editor.UndoStack = new GameObject[10];
        editor.PlacedObjectsPosition = new List<Vector3>();
        editor.PlacedObjectsIndex = new List<int>();
        editor.PlacedObjectsRotate = new List<bool>();
        Canvas edit = Add<Canvas>("EditCanvas");
        editor.CanvasItemsPlay = new[] { level.Gui.MyCanvasShared };
        editor.CanvasItemsEdit = new[] { Make("EditPanel", edit.transform) };
        editor.CanvasTerrainEdit = new[] { Make("TerrainPanel", edit.transform) };
        editor.ObjectCounter = Add<Text>("ObjectCounter", editor.CanvasItemsEdit[0].transform);
        editor.CurrentPrefabPreview = Add<Image>("PrefabPreview", editor.CanvasItemsEdit[0].transform);
        editor.Loading = Make("Loading", edit.transform);
        editor.DeleteQuestion = Make("DeleteQuestion", edit.transform);
        editor.TerrainResetHeightQuestion = Make("TerrainResetHeightQuestion", edit.transform);
        editor.scenemanager = Add<SceneManager>("SceneManager");
        // Finds the Scenery culler that BuildLevel created.
        editor.PrefabsDistanceScripts = new[] { UnityEngine.Object.FindObjectOfType<DistanceCull>() };
        // The same main spline fills four slots and the outer loop two.
        editor.MainSplines = new[] { level.MainSpline, level.MainSpline, level.MainSpline, level.MainSpline };
        editor.OppositeSplines = new[] { level.OppositeSpline, level.OppositeSpline };
        editor.SplineWalkers = new[] { level.Train.SplineCurvy };
        editor.OppositeSplineWalkers = new[] { level.OppositeTrain.SplineCurvy };

        // Four premade tracks, each with its terrain (a painter and a collider box) and markers
        editor.PremadeTracks = new GameObject[4];
        editor.Terrains = new GameObject[4];
        editor.ModifyTrackControllers = new ModifyTrack[4];
        for (int i = 0; i < 4; i++)
        {
            editor.PremadeTracks[i] = Make("Track" + (i + 1), null);
            var terrain = Make("Terrain" + (i + 1), null, new Vector3(-100, -1, -200), "Ground", typeof(Terrain), typeof(TerrainCollider), typeof(TerrainPainter));
            terrain.GetComponent<TerrainPainter>().TerrainNumber = i + 1;
            var data = terrain.GetComponent<Terrain>().terrainData;
            data.splatPrototypes = SplatLayers();
            var box = terrain.GetComponent<TerrainCollider>();
            // The collider box spans the terrain's width and depth and is one unit deep, from
            // local y -1 to 0.
            box.center = new Vector3(data.size.x / 2, -0.5f, data.size.z / 2);
            box.size = new Vector3(data.size.x, 1, data.size.z);
            editor.Terrains[i] = terrain;
            var modify = Add<ModifyTrack>("ModifyTrack", editor.PremadeTracks[i].transform);
            // Each track modifier uses main loop point 1, at (100, 0, 0), with a marker placed on
            // it.
            modify.ControlPoints = new[] { level.MainSpline.ControlPoints[1] };
            modify.TrackMarkers = new[] { Make("TrackMarker", modify.transform, level.MainSpline.ControlPoints[1].transform.position).transform };
            editor.ModifyTrackControllers[i] = modify;
        }
        editor.MyTerrainPainter = editor.Terrains[0].GetComponent<TerrainPainter>();

        // The editor's camera looks down on the track and follows the held item
        Camera main = level.Train.CameraMain;
        // Removes the orbit script before FollowCamera is added, so only the follow script drives
        // the editor camera.
        UnityEngine.Object.DestroyImmediate(main.GetComponent<BetterMouseOrbit>());
        main.transform.position = new Vector3(200, 150, -100);
        main.transform.LookAt(new Vector3(200, 0, 80));
        var follow = main.gameObject.AddComponent<FollowCamera>();
        follow.startingPosition = editor.StartingPrefabPos;
        follow.TrackModifier = true;
        editor.followCamera = follow;
        // Runs last and leaves CurrentItem unset; the other engine-typed fields not wired above
        // get blanks.
        FillBlanks(editor, null, "CurrentItem");
    }
}
