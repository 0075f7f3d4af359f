// Stand-in for LeanTween's LTSpline (LeanTween not available here): a Catmull-Rom path through points.
using UnityEngine;

public class LTSpline
{
    public Vector3[] pts;

    /// <summary>
    /// The first and last points only shape the ends: the path runs from the second point to
    /// the one before last.
    /// </summary>
    public LTSpline(params Vector3[] pts)
    {
        this.pts = pts;
    }

    /// <summary>
    /// The point at this part of the path, 0 start, 1 end; each section takes an equal share.
    /// </summary>
    public Vector3 point(float ratio)
    {
        int sections = pts.Length - 3;
        int i = Mathf.Clamp(Mathf.FloorToInt(ratio * sections), 0, sections - 1);
        float u = ratio * sections - i;
        Vector3 a = pts[i];
        Vector3 b = pts[i + 1];
        Vector3 c = pts[i + 2];
        Vector3 d = pts[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b);
    }

    /// <summary>
    /// Puts the transform at that part of the path, facing a little further along it.
    /// </summary>
    public void place(Transform transform, float ratio)
    {
        transform.position = point(ratio);
        ratio += 0.001f;
        if (ratio <= 1f)
        {
            transform.LookAt(point(ratio));
        }
    }
}
