/*
 * Runs on each shunting car to decide whether the car is coupled to the player's train at its rear
 * or front coupler, and which neighbouring cars it is linked to. Coupling to the train needs the
 * train within a distance threshold and on the same spline, matched by name. While coupled, the
 * car's spline walker copies the train's speed and tags and is placed at an offset from the
 * train's spline distance. It uncouples once CoupleController reports not coupled and the train
 * moves away from that side. AdjustBackCoupleDistance adds engine-specific length to the front
 * threshold and placement.
 */
using UnityEngine;

public class ShuntingController : MonoBehaviour
{
    // Functional Public Vars

    // Spline objects
    public SplineWalkerDistance MyWalker;

    // Main Controllers
    public TrainController MyTrainController;
    public CoupleController MyCoupleController;
    public FlexibleCarSpacer MyFlexibleCarSpacer;
    public DoubleEngineController MyDoubleEngineController;

    // Arrays
    public GameObject[] ShuntingCars;

    // Couple Booleans
    public bool BackCoupledToTrain;
    public bool FrontCoupledToTrain;

    // Length Variables
    public float FrontCoupleDistance;

    // Use this for initialization
    void Start()
    {
        // Both lookups run once, so cars created later are not seen; Start needs an object tagged
        // DoubleEngine with a DoubleEngineController in its children, otherwise the chained call
        // throws.
        ShuntingCars = GameObject.FindGameObjectsWithTag("ShuntingCar");
        MyDoubleEngineController = GameObject.FindGameObjectWithTag("DoubleEngine").GetComponentInChildren<DoubleEngineController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Debuggers
        if (!BackCoupledToTrain)
        {
            // Logs every frame while the car is not back-coupled.
            Debug.Log("Distance " + Vector3.Distance(MyTrainController.transform.position, MyFlexibleCarSpacer.RearCoupler.position) + " Back Couple Distance: " + MyTrainController.TrainInformation.TrainInformation[MyTrainController.SelectedEngine].BackCoupleDistance);
        }

        // Coupling to Train
        if (Vector3.Distance(MyTrainController.transform.position, MyFlexibleCarSpacer.RearCoupler.position) <= MyTrainController.TrainInformation.TrainInformation[MyTrainController.SelectedEngine].BackCoupleDistance
            && MyTrainController.SplineCurvy.Spline.name == MyWalker.Spline.name)
        // Back Couple
        {
            // A car stays uncoupled when the car already linked behind it is itself back-coupled
            // to the train; the flag is only ever set here, never cleared.
            if (MyFlexibleCarSpacer.BackCoupledTo != null)
            {
                if (!MyFlexibleCarSpacer.BackCoupledTo.GetComponent<ShuntingController>().BackCoupledToTrain)
                    BackCoupledToTrain = true;
            }
            else
                BackCoupledToTrain = true;
        }
        // The front threshold is the car width minus 5.15 plus the extra engine length: a car of
        // width 10 behind an engine with no double engine or tender couples within 4.85.
        if (Vector3.Distance(MyTrainController.transform.position, MyFlexibleCarSpacer.FrontCoupler.position) <= (MyFlexibleCarSpacer.MyWidth - 5.15f) + AdjustBackCoupleDistance()
            && MyTrainController.SplineCurvy.Spline.name == MyWalker.Spline.name)
        // Front Couple
        {
            if (MyFlexibleCarSpacer.FrontCoupledTo != null)
            {
                if (!MyFlexibleCarSpacer.FrontCoupledTo.GetComponent<ShuntingController>().FrontCoupledToTrain)
                    FrontCoupledToTrain = true;
            }
            else
                FrontCoupledToTrain = true;
        }

        // Reset Shunting Vars
        MyTrainController.Shunting = false;
        foreach (GameObject ShuntingCar in ShuntingCars)
        {
            // ignore selected car
            if (ShuntingCar.gameObject.name == this.gameObject.name)
            {
                continue;
            }

            // Get controllers from each shunting car
            ShuntingController OtherShuntingController = ShuntingCar.GetComponent<ShuntingController>();
            FlexibleCarSpacer OtherFlexibleCarSpacer = ShuntingCar.GetComponent<FlexibleCarSpacer>();

            // Turn on shunting effects when another car is coupled to the train
            if (OtherShuntingController.BackCoupledToTrain || OtherShuntingController.FrontCoupledToTrain)
            {
                MyTrainController.Shunting = true;
            }

            // Couple Back
            if (Vector3.Distance(MyFlexibleCarSpacer.RearCoupler.position, OtherFlexibleCarSpacer.FrontCoupler.position) <= FrontCoupleDistance + 0.15f)
            {
                MyFlexibleCarSpacer.BackCoupledTo = OtherFlexibleCarSpacer;
            }

            // Couple Front
            if (Vector3.Distance(MyFlexibleCarSpacer.FrontCoupler.position, OtherFlexibleCarSpacer.RearCoupler.position) <= FrontCoupleDistance)
            {
                MyFlexibleCarSpacer.FrontCoupledTo = OtherFlexibleCarSpacer;
            }
        }

        // Uncouple from train when reversing (while not coupled)
        if (!MyCoupleController.IsCoupled && BackCoupledToTrain
            && MyTrainController.SplineCurvy.Speed < 0f)
        {
            BackCoupledToTrain = false;
            MyWalker.Speed = 0f;
        }
        if (!MyCoupleController.IsCoupled && FrontCoupledToTrain
            && MyTrainController.SplineCurvy.Speed > 0f)
        {
            FrontCoupledToTrain = false;
            MyWalker.Speed = 0f;
        }

        // While the train reverses with this car moving on a side spline within 150 of its start,
        // both walkers get the UpperTrack tag.
        if (MyTrainController.SplineCurvy.Speed < 0f && MyWalker.Speed != 0f
            && MyWalker.Spline.name != "MainSpline" && MyWalker.Distance <= 150f)
        {
            Debug.Log("Backwards UperTrack");
            MyTrainController.SplineCurvy.AdditionalTags = "UpperTrack";
            MyWalker.AdditionalTags = "UpperTrack";
        }

        // Setup position when coupled
        if (BackCoupledToTrain)
        {
            // Speed and tags are copied even on a different spline, but the distance is set
            // directly only when both are on the same spline.
            MyWalker.Speed = MyTrainController.SplineCurvy.Speed;
            MyWalker.AdditionalTags = MyTrainController.SplineCurvy.AdditionalTags;

            if (MyWalker.Spline.name == MyTrainController.SplineCurvy.Spline.name)
            {
                // ReducedLength is 10 minus the width: a width of 10 puts the walker
                // FrontCouplingDistance - 0.6 ahead of the train, and a width of 8 puts it 2 less.
                float ReducedLength = 10f - MyFlexibleCarSpacer.MyWidth;
                MyWalker.Distance = MyTrainController.SplineCurvy.Distance + (MyTrainController.TrainInformation.TrainInformation[MyTrainController.SelectedEngine].FrontCouplingDistance - 0.6f - (ReducedLength));
            }
        }
        else if (FrontCoupledToTrain)
        {
            MyWalker.Speed = MyTrainController.SplineCurvy.Speed;
            MyWalker.AdditionalTags = MyTrainController.SplineCurvy.AdditionalTags;

            if (MyWalker.Spline.name == MyTrainController.SplineCurvy.Spline.name)
            {
                // A width-10 car with no extra engine length sits 9.7 behind the train's spline
                // distance.
                MyWalker.Distance = MyTrainController.SplineCurvy.Distance - (MyFlexibleCarSpacer.MyWidth - 0.3f + AdjustBackCoupleDistance());
            }
        }
    }

    /// <summary>
    /// Sums the double engine's spacing and a tender length picked by engine, returning 0 when
    /// neither is active; tender engines not listed get 8.8.
    /// </summary>
    public float AdjustBackCoupleDistance()
    {
        float Distance = 0f;

        // Double Engines
        if (MyDoubleEngineController.DoubleEngineEnabled)
        {
            CartSpacer MyCartSpacer = MyDoubleEngineController.DoubleEngines[MyTrainController.SelectedEngine].GetComponent<CartSpacer>();
            Distance += MyCartSpacer.Distance + MyCartSpacer.InitDistanceOffset + 1f;
        }

        // Tender Engines
        if (MyTrainController.GetTenderActive())
        {
            // all engines with tenders
            if (MyTrainController.SelectedEngine == 2)
            {
                Distance += 4.2f;
            }
            else if (MyTrainController.SelectedEngine == 12)
            {
                Distance += 5.1f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.NYCHudsonS7J3442)
            {
                Distance += 8.2f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.EMDF9)
            {
                Distance += 9.4f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.MalardPeckett)
            {
                Distance += 5.1f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.ChallengerSteam)
            {
                Distance += 9.2f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.NorthernSteam694)
            {
                Distance += 11f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.JinpengSteamJClass484)
            {
                Distance += 8.2f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.EMD9176)
            {
                Distance += 9.4f;
            }
            else if (MyTrainController.SelectedEngine == 46)
            {
                Distance += 1.1f;
            }
            else if (MyTrainController.SelectedEngine == TrainController.SP4449)
            {
                Distance += 7.1f;
            }
            else
            {
                Distance += 8.8f;
            }
        }

        return Distance;
    }
}
