using UnityEngine;

/// <summary>
/// Logs the alphamap layer count and resolution of the assigned Ground terrain.
/// </summary>
public class SplatTest : MonoBehaviour
{
	public Terrain Ground;
	// Use this for initialization
	void Start ()
	{
		Debug.Log("Alpha Layers:" + Ground.terrainData.alphamapLayers);
		Debug.Log("Alpha Resolution:" + Ground.terrainData.alphamapResolution);
		foreach(SplatPrototype splat in Ground.terrainData.splatPrototypes)
		{
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
