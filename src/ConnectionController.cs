/*
 * Drives the track-switch control for the player's train. Start collects the child walkers, the
 * "Player" walker and every "ShuntingCar" object. Each Update runs CanSwitchTrack to show or hide
 * a disabled overlay, sets each walker's clamping and default tag, and keeps one coroutine that
 * reads a controller axis every 0.1 s. ToggleTrack swaps each walker's tag between "UpperTrack"
 * and "MainTrack" and sets Straight, which CartSpacer reads before it tags a cart "MainTrack".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConnectionController : MonoBehaviour {

	public SplineWalkerDistance[] Walkers;
	public SplineWalkerDistance Train;

	public Sprite TrackStraight;
	public Sprite TrackCurved;

	public Image ToggleTrackButton;
	public Image TrackBackButton;
	public Image DisabledImage;

	private int mDirection;
	private int mPreferredTrack;

	/// <summary>
	/// Read by CartSpacer; it holds the choice made for the last walker that ToggleTrack processed.
	/// </summary>
	public bool Straight = true;
	/// <summary>
	/// Guards against starting a second polling coroutine while one is still waiting.
	/// </summary>
	private bool ControllerWaiting;

	public AudioClip ChangeTrackSound;
	public AudioSource ChangeTrackSoundSource;

	public CoupleController coupleController;

	public GameObject[] ShuntingCars;

	// Use this for initialization
	void Start () {

		if (!isTrackSwitchable())
		{
			HideTrackButton();
		}

		Walkers = GetComponentsInChildren<SplineWalkerDistance>(true);
		Train = GameObject.FindGameObjectWithTag("Player").GetComponent<SplineWalkerDistance>();
		ShuntingCars = GameObject.FindGameObjectsWithTag("ShuntingCar");
	}

	/// <summary>
	/// Returns false when a switch would split moving coupled stock across a junction; "Shunting1"
	/// always allows it.
	/// </summary>
	public bool CanSwitchTrack()
	{
		if (Application.loadedLevelName == "Shunting1")
		{
			return true;
		} 

		foreach (GameObject car in ShuntingCars)
		{
			FlexibleCarSpacer fCar = car.GetComponent<FlexibleCarSpacer>();

			// The component is fetched before this check, but inactive cars are skipped before any
			// of its fields are read.
			if (!car.activeInHierarchy) { continue; }

			// A moving car whose coupled neighbour, or the train, is on a different spline name
			// blocks switching.
			if (fCar.BackCoupledTo != null && fCar.MyWalker.Speed != 0)
			{
				if  (fCar.MyWalker.Spline.name != fCar.BackCoupledTo.MyWalker.Spline.name)
				{
					return false;
				}
				else
				{
					if (fCar.MyWalker.Spline.name != Train.Spline.name)
					{
						return false;
					}
				}
			}

			if (fCar.FrontCoupledTo != null && fCar.MyWalker.Speed != 0)
			{
				if (fCar.MyWalker.Spline.name != fCar.FrontCoupledTo.MyWalker.Spline.name)
				{
					return false;
				}
				else
				{
					if (fCar.MyWalker.Spline.name != Train.Spline.name)
					{
						return false;
					}
				}
			}

			// A control point with any connection counts as a junction. Switching is refused when
			// the train and a moving coupled car lie on opposite sides of one. Example: a junction
			// at 120, the train at 130 and the car at 110 give false. Distances from different
			// splines are compared directly.
			foreach (CurvySplineSegment cp in Train.Spline.ControlPoints)
			{
				if (cp.ConnectionAny != null)
				{
					if (fCar.BackCoupledTo != null && fCar.MyWalker.Speed != 0 || fCar.FrontCoupledTo != null && fCar.MyWalker.Speed != 0)
					{
						if (Train.Distance > cp.Distance && fCar.MyWalker.Distance < cp.Distance)
						{
							Debug.Log("Train: " + Train.name + " Spline " + fCar.gameObject.name);
							return false;
						}
						else if (Train.Distance < cp.Distance && fCar.MyWalker.Distance > cp.Distance)
						{
							Debug.Log("Train: " + Train.name + " Spline " + fCar.gameObject.name);
							return false;
						}
					}
				}
			}

			foreach (CurvySplineSegment cp in fCar.MyWalker.Spline.ControlPoints)
			{
				if (cp.ConnectionAny != null)
				{
					if (fCar.BackCoupledTo != null && fCar.MyWalker.Speed != 0 || fCar.FrontCoupledTo != null && fCar.MyWalker.Speed != 0)
					{
						if (Train.Distance > cp.Distance && fCar.MyWalker.Distance < cp.Distance)
						{
							Debug.Log("Train: " + Train.name + " Spline " + fCar.gameObject.name);
							return false;
						}
						else if (Train.Distance < cp.Distance && fCar.MyWalker.Distance > cp.Distance)
						{
							Debug.Log("Train: " + Train.name + " Spline " + fCar.gameObject.name);
							return false;
						}
					}
				}
			}
		}

		// For a coupled train, each active child walker not named Car1 to Car8 or Tender blocks
		// switching if the train is past a junction that the walker has not yet reached; only this
		// one direction is checked.
		if (coupleController.IsCoupled || coupleController.IsBackCoupled)
		{
			foreach (SplineWalkerDistance walker in Walkers)
			{
				if (walker.Spline != null && walker.gameObject.activeInHierarchy)
				{
					foreach (CurvySplineSegment cp in walker.Spline.ControlPoints)
					{
						if (cp.ConnectionAny != null && walker.gameObject.name != "Car1" && walker.gameObject.name != "Car2" && walker.gameObject.name != "Car3" && walker.gameObject.name != "Car4" && walker.gameObject.name != "Car5" && walker.gameObject.name != "Car6" && walker.gameObject.name != "Car7" && walker.gameObject.name != "Car8" && walker.gameObject.name != "Tender")
						{
							if (Train.Distance > cp.Distance && walker.Distance < cp.Distance)
							{
								Debug.Log("Train: " + Train.name + " Spline " + walker.gameObject.name);
								return false;
							}
						}
					}
				}
			}

			return true;
		}
		else
		{
			return true;
		}
	}

	// Update is called once per frame
	void Update () {

		if (CanSwitchTrack())
		{
			DisabledImage.gameObject.SetActive(false);
		}
		else
		{
			DisabledImage.gameObject.SetActive(true);
		}

		if (Train.Spline.name == "MainSpline" && Straight)
		{
			Train.AdditionalTags = "MainTrack";
		}

		foreach (SplineWalkerDistance walker in Walkers) {

			if(walker && walker.Spline){
				// Closed splines loop and open ones clamp at their ends.
				walker.Clamping = walker.Spline.Closed ? CurvyClamping.Loop : CurvyClamping.Clamp;
			}

			// Reversing walkers keep their tags and are not reset below.
			if (walker.Speed < 0) { continue; }

			// An untagged walker falls back to the main track, and the button is shown on the
			// listed levels, which include "Shunting1" even though isTrackSwitchable does not.
			if (walker.AdditionalTags == string.Empty)
			{
				walker.AdditionalTags = "MainTrack";
				ToggleTrackButton.sprite = TrackStraight;

				if (Application.loadedLevelName == "FarmLand" || Application.loadedLevelName == "AirportRun" || Application.loadedLevelName == "Metro" || Application.loadedLevelName == "Desert" || Application.loadedLevelName == "MountainTrail" || Application.loadedLevelName == "KidsScene" || Application.loadedLevelName == "IndianScene" || Application.loadedLevelName == "CustomEnvironment" || Application.loadedLevelName == "CurvySandBox" || Application.loadedLevelName == "EnglishCountry" || Application.loadedLevelName == "Shunting1")
				{
					ShowTrackButton();
				}
			}
		}

		// Together with ControllerWaiting, this keeps at most one poll pending, so the axis is
		// read about every 0.1 s instead of every frame.
		if (ToggleTrackButton.gameObject.activeInHierarchy && !ControllerWaiting) 
		{
			StartCoroutine(SlowCaptureController());
		}

		}

	/// <summary>
	/// An axis above 0.5 toggles the track, and each poll while the stick is held toggles it again.
	/// </summary>
	public void CaptureController() {
		if (Input.GetAxis ("Horizontal3") > 0.5f) {
			ToggleTrack ();
		}
	}

	public void HideTrackButton()
	{
		ToggleTrackButton.gameObject.SetActive(false);
		TrackBackButton.gameObject.SetActive(false);
	}

	public void ShowTrackButton()
	{
		ToggleTrackButton.gameObject.SetActive(true);
		TrackBackButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns true only for the listed level names.
	/// </summary>
	public bool isTrackSwitchable()
	{
		if (Application.loadedLevelName != "FarmLand" && Application.loadedLevelName != "KidsScene" && Application.loadedLevelName != "AirportRun" && Application.loadedLevelName != "IndianScene" && Application.loadedLevelName != "Desert" && Application.loadedLevelName != "MountainTrail" && Application.loadedLevelName != "Metro" && Application.loadedLevelName != "EnglishCountry" && Application.loadedLevelName != "CustomEnvironment" 
			&& Application.loadedLevelName != "CurvySandBox")
		{
			return false;
		}
		return true;
	}

	IEnumerator SlowCaptureController() {
		ControllerWaiting = true;
		yield return new WaitForSeconds (0.1f);
		ControllerWaiting = false;
		CaptureController ();
	}

	public void ToggleTrack()
	{
		if (!CanSwitchTrack()) {
			return;
		}

		// Each walker's tag is flipped on its own, so walkers that start with different tags stay
		// different. The sound is started once per walker that has a spline.
		foreach (SplineWalkerDistance walker in Walkers) {
			if (walker.Spline != null) {
				// Forward is true exactly when mDirection is 0.
				walker.Forward = mDirection == 0;

				ChangeTrackSoundSource.Play ();

				if (walker.AdditionalTags == "UpperTrack")
				{
					walker.AdditionalTags = "MainTrack";
					ToggleTrackButton.sprite = TrackStraight;
					Straight = true;
				} else {
					walker.AdditionalTags = "UpperTrack";
					ToggleTrackButton.sprite = TrackCurved;
					Straight = false;
				}


			}
		}
	}
}
