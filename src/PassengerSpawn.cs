/*
 * Spawns a randomly chosen passenger prefab at this object's position while the engine's doors are
 * open, lowered by a per-scene height offset, and records score and achievement progress for each
 * spawn. Start sets scene flags from the loaded level name, draws a random wait and starts a timer
 * coroutine that sets Spawn. Each frame Update checks coupling, double-engine and tender state and
 * the doors, shows or hides the door blockers, and spawns only when the timer has fired and the
 * engine allows it. Each spawn clears Spawn and restarts the timer with a new wait, so at most one
 * passenger appears per interval.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class PassengerSpawn : MonoBehaviour
{
	public GameObject PassengerPrefab;
	public GameObject Passenger2Prefab;
	public GameObject Passenger3Prefab;
	public GameObject Passenger4Prefab;
	public GameObject Passenger5Prefab;
	public GameObject Passenger6Prefab;
	public int PassengerSpawned;
	public bool Spawn;
	public int minWait;
	public int maxWait;
	public int waitTime;
	public TrainController Engine;
	public bool Subway;
	public bool MountainPass;
	public bool RollingHills;
	public bool City;
	public bool Airport;
	public bool Desert;
	public bool Port;
	public bool IndianScene;
	public bool EnglishCountry;
	public bool FirstCar;
	/// <summary>
	/// Filled by a tag search over the whole scene, and searched again on every show or hide, so
	/// the array is never kept from one call to the next.
	/// </summary>
	public GameObject[] DoorBlockers;
	public Transform[] Doors;
	public CoupleController MyCoupleController;
	public DoubleEngineController doubleEngineController;

	public void Start()
	{
		DoorBlockers = GameObject.FindGameObjectsWithTag("DoorBlocker");
		MyCoupleController = Engine.gameObject.GetComponent<CoupleController>();
		// Only Subway is reset here. The other scene flags keep any value set in the inspector and
		// can only be switched on. Note that the "Metro" level sets Port.
		Subway = false;
		if (Application.loadedLevelName == "Subway")
		{
			Subway = true;
		}
		if (Application.loadedLevelName == "MountainTrail")
		{
			MountainPass = true;
		}
		if (Application.loadedLevelName == "Metro")
		{
			Port = true;
		}
		if (Application.loadedLevelName == "FarmLand")
		{
			RollingHills = true;
		}
		if (Application.loadedLevelName == "EnglishCountry")
		{
			EnglishCountry = true;
		}
		if (Application.loadedLevelName == "City")
		{
			City = true;
		}
		if (Application.loadedLevelName == "AirportRun")
		{
			Airport = true;
		}
		if (Application.loadedLevelName == "Desert")
		{
			Desert = true;
		}
		if (Application.loadedLevelName == "IndianScene")
		{
			IndianScene = true;
		}
		PassengerSpawned = 0;
		NewWaitTime();
		SetSpawn();
	}

	public void Update()
	{
		if (Engine.GetSpeed() > 0)
		{
			// Clearing this while the engine moves lets the next Subway spawn count as a new
			// station. SpawnPassenger sets it again, so several spawns at one stop count once.
			AchievementStatus.SubwayStationCounted = false;
		}
		if (MyCoupleController == null)
		{
			// When the coupler is missing, the lookup is retried every frame and this frame goes
			// on to the checks below.
			MyCoupleController = Engine.gameObject.GetComponent<CoupleController>();
		}
		else if (!MyCoupleController.IsCoupled || MyCoupleController.IsBackCoupled)
		{
			// An uncoupled or back-coupled car hides the blockers and never spawns.
			HideDoorBlockers();
			return;
		}
		// The first car spawns nothing while a double engine or a tender is active.
		if (doubleEngineController.DoubleEngineEnabled && FirstCar)
		{
			HideDoorBlockers();
			return;
		}
		if (Engine.GetTenderActive() && FirstCar)
		{
			HideDoorBlockers();
			return;
		}
		if (Engine.DoorOpen)
		{
			// Open doors show the blockers and deactivate the Doors objects. Closed doors reverse
			// this and end the frame without spawning.
			ShowDoorBlockers();
		}
		else
		{
			HideDoorBlockers();
			return;
		}
		// Both conditions are needed: Spawn comes from the timer, and the engine decides through
		// SpawnPassenger().
		if (Spawn && Engine.SpawnPassenger())
		{
			SpawnPassenger();
		}
	}

	public void HideDoorBlockers()
	{
		DoorBlockers = GameObject.FindGameObjectsWithTag("DoorBlocker");
		foreach (GameObject GO in DoorBlockers)
		{
			GO.GetComponent<Renderer>().enabled = false;
		}
		foreach (Transform T in Doors)
		{
			T.gameObject.SetActive(true);
		}
	}

	public void ShowDoorBlockers()
	{
		DoorBlockers = GameObject.FindGameObjectsWithTag("DoorBlocker");
		foreach (GameObject GO in DoorBlockers)
		{
			GO.GetComponent<Renderer>().enabled = true;
		}
		foreach (Transform T in Doors)
		{
			T.gameObject.SetActive(false);
		}
	}

	public void SpawnPassenger()
	{
		Vector3 spawnPosition = transform.position;
		// The checks run in a fixed order and the first true one sets the offset. Subway wins
		// first, then Engine.Subway, then the scene flags. For example, City lowers y by 1.3. With
		// no flag set, the passenger spawns at the transform's own height.
		if (Subway)
		{
			spawnPosition.y -= 0.64f;
		}
		else
		{
            if (Engine.Subway)
            {
                spawnPosition.y -= 0.54f;
            }
            else
            {
                if (MountainPass)
                {
                    spawnPosition.y -= 1f;
                }
                else
                {
                    if (City)
                    {
                        spawnPosition.y -= 1.3f;
                    }
                    else
                    {
                        if (Airport)
                        {
                            spawnPosition.y -= 1f;
                        }
                        else
                        {
                            if (RollingHills)
                            {
                                spawnPosition.y -= 0.8f;
                            }
                            else
                            {
                                if (EnglishCountry)
                                {
                                    spawnPosition.y -= 0.5f;
                                }
                                else
                                {
                                    if (Desert)
                                    {
                                        spawnPosition.y -= 1.3f;
                                    }
                                    else
                                    {
                                        if (Port)
                                        {
                                            spawnPosition.y -= 1f;
                                        }
                                        else
                                        {
                                            if (IndianScene)
                                            {
                                                spawnPosition.y -= 0.9f;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
		}
		// The integer overload of Random.Range excludes its max, so the result is 1 to 6 with
		// equal odds. A 6 falls to the final else and picks Passenger6Prefab.
		int randomInt = UnityEngine.Random.Range(1, 7);
		GameObject passenger;
		if (randomInt == 1)
		{
			passenger = Instantiate(PassengerPrefab, spawnPosition, transform.rotation);
		}
		else
		{
			if (randomInt == 2)
			{
				passenger = Instantiate(Passenger2Prefab, spawnPosition, transform.rotation);
			}
			else
			{
				if (randomInt == 3)
				{
					passenger = Instantiate(Passenger3Prefab, spawnPosition, transform.rotation);
				}
				else
				{
					if (randomInt == 4)
					{
						passenger = Instantiate(Passenger4Prefab, spawnPosition, transform.rotation);
					}
					else
					{
						if (randomInt == 5)
						{
							passenger = Instantiate(Passenger5Prefab, spawnPosition, transform.rotation);
						}
						else
						{
							passenger = Instantiate(Passenger6Prefab, spawnPosition, transform.rotation);
						}
					}
				}
			}
		}
		if (Engine.SelectedEngine == 47)
		{
			passenger.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
		}
		PassengerSpawned++;
		// The count passes 10 on the eleventh spawn of this instance. The static GotPassengerScore
		// then limits the bonus point to one, shared by all instances.
		if (PassengerSpawned > 10)
		{
			if (!TrainController.GotPassengerScore)
			{
				TrainController.Score++;
				TrainController.GotPassengerScore = true;
			}
		}
		// The new wait must be drawn before SetSpawn, because the coroutine reads waitTime as soon
		// as it starts. Clearing Spawn blocks further spawns until the timer fires again.
		NewWaitTime();
		Spawn = false;
		SetSpawn();
		AchievementStatus.EarnAchievements("Baby Steps");
		// A station counts once per stop, using the flag that Update clears while the train moves.
		// Subway Surfer is checked on every spawn once the count reaches 10.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Subway")
		{
			if (!AchievementStatus.SubwayStationCounted)
			{
				AchievementStatus.SubwayStationCount++;
				AchievementStatus.SubwayStationCounted = true;
			}
		}
		if (AchievementStatus.SubwayStationCount >=10)
		{
			AchievementStatus.EarnAchievements("Subway Surfer");
		}
		// Each scene sets its own flag the first time a passenger spawns there. Passenger Rodeo is
		// earned whenever isPassengerRodeo reports true.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FarmLand")
		{
			AchievementStatus.PassengerFarmLand = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MountainTrail")
		{
			AchievementStatus.PassengerMountainTrail = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "AirportRun")
		{
			AchievementStatus.PassengerAirportRun = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "City")
		{
			AchievementStatus.PassengerCity = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Desert")
		{
			AchievementStatus.PassengerDesert = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "EnglishCountry")
		{
			AchievementStatus.PassengerEnglishCountry = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "IndianScene")
		{
			AchievementStatus.PassengerIndianScene = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Metro")
		{
			AchievementStatus.PassengerMetro = true;
		}
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Subway")
		{
			AchievementStatus.PassengerSubway = true;
		}
		if (AchievementStatus.isPassengerRodeo())
		{
			AchievementStatus.EarnAchievements("Passenger Rodeo");
		}
	}

	public IEnumerator WaitMethod()
	{
		// The integer wait is converted to float seconds. Spawn is set only after the full delay.
		yield return new WaitForSeconds(waitTime);
		Spawn = true;
	}

	public void SetSpawn()
	{
		// Every call starts a separate coroutine, and in this class it is called once from Start
		// and once per spawn.
		StartCoroutine(WaitMethod());
	}

	public void NewWaitTime()
	{
		// The max is excluded, so minWait 3 and maxWait 6 give 3, 4 or 5 seconds. Equal bounds
		// return minWait.
		waitTime = UnityEngine.Random.Range(minWait, maxWait);
	}
}
