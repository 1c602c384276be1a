/*
 * Shows a green signal until the player train (found by the "Player" tag) or an optional second
 * train comes within 10 units, then shows red. A coroutine switches it back to green waitTime
 * seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SignalSwitcher : MonoBehaviour {
	public Transform SignalRed;
	public Transform SignalGreen;
	public int minWait;
	public int maxWait;
	public int waitTime;
	public bool Switch;
	public Transform Train;
	public Transform SecondTrain;

	// Use this for initialization
	public void Start () {
		minWait = 20;
		// Random.Range(20, 20) returns 20, so waitTime is always 20 seconds.
		maxWait = 20;
		NewWaitTime();
		SignalGreen.gameObject.SetActive(true);
		SignalRed.gameObject.SetActive(false);
		Train = GameObject.FindGameObjectWithTag("Player").transform;
	}


	
	public void OnEnable(){
		Switch = false;
	}

	// Update is called once per frame
	public void Update () {
		if(SecondTrain != null && Vector3.Distance(SecondTrain.position,transform.position) < 10)
		{
			Switch = true;
		}
		if(Vector3.Distance(Train.position,transform.position) < 10)
		{
			Switch = true;
		}

		if(Switch == true){
			SignalGreen.gameObject.SetActive(false);
			SignalRed.gameObject.SetActive(true);
			// While a train stays in range, Switch is set again every frame, so a coroutine starts
			// each frame and green returns 20 seconds after the last frame in range.
			StartCoroutine(SwitchBackGreen());
			Switch = false;
		}
			
		

	}

	public IEnumerator SwitchBackGreen(){
		yield return new WaitForSeconds(waitTime);
		SignalGreen.gameObject.SetActive(true);
		SignalRed.gameObject.SetActive(false);
		
	}

	public void NewWaitTime () {
		waitTime = Random.Range(minWait, maxWait);
	}
}
