/*
 * Works like SignalSwitcher, but for several signal objects: a train within 10 units turns all
 * Signals off and RedLight on. After waitTime seconds, a coroutine turns them all off again and
 * GreenLight on.
 */
using UnityEngine;
using System.Collections;

public class SignalSwitcherNew : MonoBehaviour {
	public GameObject[] Signals;
	public int minWait;
	public int maxWait;
	public int waitTime;
	public bool Switch;
	public Transform Train;
	public Transform SecondTrain;
	public GameObject RedLight;
	public GameObject GreenLight;
	// Use this for initialization
	void Start () {
		minWait = 20;
		maxWait = 20;
		NewWaitTime();
		// A Train assigned in the inspector is kept, and only an empty field is filled from the
		// "Player" tag.
		if(Train == null)
		{
			Train = GameObject.FindGameObjectWithTag("Player").transform;
		}
	}
	
	
	
	public void OnEnable(){
		Switch = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(SecondTrain != null && Vector3.Distance(SecondTrain.position,transform.position) < 10)
		{
			Switch = true;
		}
		if(Vector3.Distance(Train.position,transform.position) < 10)
		{
			Switch = true;
		}
		
		if(Switch == true){
			foreach(GameObject Signal in Signals)
			{
				Signal.SetActive(false);
			}
			RedLight.SetActive(true);
			// A train in range starts a new coroutine each frame, so GreenLight comes back 20
			// seconds after the last frame in range.
			StartCoroutine(SwitchBackGreen());
			Switch = false;
		}
		
		
		
	}
	
	public IEnumerator SwitchBackGreen(){
		yield return new WaitForSeconds(waitTime);
		foreach(GameObject Signal in Signals)
		{
			Signal.SetActive(false);
		}
		
		GreenLight.SetActive(true);
		
	}
	
	public void NewWaitTime () {
		waitTime = Random.Range(minWait, maxWait);
	}
}
