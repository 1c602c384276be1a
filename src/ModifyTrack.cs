using UnityEngine;

/// <summary>
/// Lets the track be reshaped in the editor: each marker in TrackMarkers carries the spline control
/// point of the same index in ControlPoints along with it. Markers are saved per track and put back,
/// with their control points, on start.
/// </summary>
public class ModifyTrack : MonoBehaviour
{
    public Transform[] TrackMarkers;
    public CurvySplineSegment[] ControlPoints;

    // Use this for initialization
    void Start()
    {
        LoadEnvironment();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < TrackMarkers.Length; i++)
        {
            ControlPoints[i].transform.position = TrackMarkers[i].position;
        }
    }

    /// <summary>
    /// Keys end in the track index, e.g. "TrackMarkerPosition3-1" for marker 3 on track 1.
    /// </summary>
    public void SaveEnvironment()
    {
        int track = PlayerPrefs.GetInt("TrackRequested");
        for (int i = 0; i < TrackMarkers.Length; i++)
        {
            PlayerPrefsX.SetVector3("TrackMarkerPosition" + i + "-" + track, TrackMarkers[i].position);
            PlayerPrefs.SetString("TrackMarkerSplineName" + i + "-" + track, ControlPoints[i].Spline.name);
            PlayerPrefs.SetString("TrackMarkerSegmentName" + i + "-" + track, ControlPoints[i].name);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A saved marker moves back with the control point its saved spline and segment names point at.
    /// </summary>
    void LoadEnvironment()
    {
        int track = PlayerPrefs.GetInt("TrackRequested");
        for (int i = 0; i < TrackMarkers.Length; i++)
        {
            if (!PlayerPrefs.HasKey("TrackMarkerPosition" + i + "-" + track))
            {
                continue;
            }
            Vector3 position = PlayerPrefsX.GetVector3("TrackMarkerPosition" + i + "-" + track);
            TrackMarkers[i].position = position;
            string splineName = PlayerPrefs.GetString("TrackMarkerSplineName" + i + "-" + track);
            string segmentName = PlayerPrefs.GetString("TrackMarkerSegmentName" + i + "-" + track);
            foreach (CurvySpline spline in FindObjectsOfType<CurvySpline>())
            {
                if (spline.name != splineName)
                {
                    continue;
                }
                foreach (CurvySplineSegment segment in spline.ControlPoints)
                {
                    if (segment.name == segmentName)
                    {
                        ControlPoints[i] = segment;
                        segment.transform.position = position;
                    }
                }
            }
        }
    }
}
