/*
 * Stretches the attached GUITexture once at start so its pixel inset covers the whole screen with
 * zero offset.
 */
using UnityEngine;

[System.Serializable]
public class ResizeTexture : MonoBehaviour {
	// Use this for initialization
	public void Start () {
		// pixelInset is a Rect struct, so each field change is made on a copy and assigned back to
		// take effect.
		Rect inset = this.GetComponent<GUITexture>().pixelInset;
		inset.width =  Screen.width;
		this.GetComponent<GUITexture>().pixelInset = inset;
		inset = this.GetComponent<GUITexture>().pixelInset;
		inset.height = Screen.height;
		this.GetComponent<GUITexture>().pixelInset = inset;
		inset = this.GetComponent<GUITexture>().pixelInset;
		inset.x = 0;
		this.GetComponent<GUITexture>().pixelInset = inset;
		inset = this.GetComponent<GUITexture>().pixelInset;
		inset.y = 0;
		this.GetComponent<GUITexture>().pixelInset = inset;
	
	}

	// Update is called once per frame
	public void Update () {
	
	}

	public void Main () {}
}
