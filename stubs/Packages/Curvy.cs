// Stand-in for the spline package: splines made of control points, and the walkers that move
// objects along them, loop or clamp at the ends, and change splines at connected control points.
// Written from the game's calls; splines run straight between their control points.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum CurvyClamping { Clamp, Loop }

/// <summary>A spline: its control points are the CurvySplineSegment objects listed in order.</summary>
public class CurvySpline : MonoBehaviour
{
    public List<CurvySplineSegment> ControlPoints = new List<CurvySplineSegment>();
    /// <summary>A closed spline runs on from its last point back to the first.</summary>
    public bool Closed;

    Vector3[] Points()
    {
        var points = ControlPoints.Select(p => p.transform.position);
        return (Closed && ControlPoints.Count > 1 ? points.Append(ControlPoints[0].transform.position) : points).ToArray();
    }

    public float Length
    {
        get
        {
            Vector3[] p = Points();
            float length = 0;
            for (int i = 1; i < p.Length; i++) length += Vector3.Distance(p[i - 1], p[i]);
            return length;
        }
    }

    internal float DistanceOf(CurvySplineSegment point)
    {
        Vector3[] p = Points();
        float d = 0;
        for (int i = 1; i <= ControlPoints.IndexOf(point); i++) d += Vector3.Distance(p[i - 1], p[i]);
        return d;
    }

    /// <summary>The point at a distance along the spline, and the direction of growing distance there.</summary>
    public Vector3 PointAt(float distance, out Vector3 direction)
    {
        Vector3[] p = Points();
        direction = Vector3.forward;
        if (p.Length == 0) return Vector3.zero;
        for (int i = 1; i < p.Length; i++)
        {
            float segment = Vector3.Distance(p[i - 1], p[i]);
            direction = (p[i] - p[i - 1]).normalized;
            if (distance <= segment || i == p.Length - 1)
                return p[i - 1] + direction * Mathf.Clamp(distance, 0, segment);
            distance -= segment;
        }
        return p[0];
    }
}

/// <summary>A control point of a spline; ConnectionAny joins it to a point of another spline.</summary>
public class CurvySplineSegment : MonoBehaviour
{
    public CurvySplineSegment ConnectionAny;
    /// <summary>The tag the connection here carries: a walker whose AdditionalTags match it changes splines.</summary>
    public string ConnectionTag = "";
    public CurvySpline Spline => GetComponentInParent<CurvySpline>();
    public float Distance => Spline.DistanceOf(this);

    /// <summary>Whether a walker moving this way can go on from this point along its spline.</summary>
    internal bool LeadsOn(float speed)
    {
        int index = Spline.ControlPoints.IndexOf(this);
        return Spline.Closed || (speed > 0 ? index < Spline.ControlPoints.Count - 1 : index > 0);
    }
}

/// <summary>Moves its object along Spline at Speed units a second.</summary>
public class SplineWalker : MonoBehaviour
{
    public CurvySpline Spline;
    public float Speed;
    public float Distance;
    public CurvyClamping Clamping = CurvyClamping.Loop;

    protected virtual string Tags => null;

    protected virtual void Update()
    {
        if (Spline == null) return;
        float next = Distance + Speed * Time.deltaTime;
        CurvySplineSegment junction = Spline.ControlPoints.FirstOrDefault(cp => cp.ConnectionAny != null
            && !string.IsNullOrEmpty(Tags) && cp.ConnectionTag == Tags && cp.ConnectionAny.LeadsOn(Speed)
            && (Speed > 0 ? Distance < cp.Distance && next >= cp.Distance : Speed < 0 && Distance > cp.Distance && next <= cp.Distance));
        if (junction != null)
        {
            next = junction.ConnectionAny.Distance + (next - junction.Distance);
            Spline = junction.ConnectionAny.Spline;
        }
        float length = Spline.Length;
        if (Clamping == CurvyClamping.Loop && Spline.Closed && length > 0) next = Mathf.Repeat(next, length);
        else next = Mathf.Clamp(next, 0, length);
        Distance = next;
        transform.position = Spline.PointAt(Distance, out Vector3 direction);
        transform.rotation = Quaternion.LookRotation(direction);
    }
}

/// <summary>The walker the trains use: it changes splines at a junction whose point carries AdditionalTags.</summary>
public class SplineWalkerDistance : SplineWalker
{
    public string AdditionalTags = "";
    public bool Forward = true;
    /// <summary>1 while the walker runs toward growing Distance, -1 backward.</summary>
    public int Dir = 1;

    protected override string Tags => AdditionalTags;

    protected override void Update()
    {
        if (Speed != 0) Dir = Speed > 0 ? 1 : -1;
        base.Update();
    }
}
