/*
 * An integer grid coordinate on the x/z plane, with value equality, component-wise arithmetic and
 * conversion to and from Vector3.
 */
using UnityEngine;

public struct PathPoint
{
	/// <summary>
	/// Unit offsets to add to a point; forward and back move along z.
	/// </summary>
	public static PathPoint left = new PathPoint(-1, 0);
	public static PathPoint right = new PathPoint(1, 0);
	public static PathPoint forward = new PathPoint(0, 1);
	public static PathPoint back = new PathPoint(0, -1);

	public int x;
	public int z;

	public PathPoint(int x, int z)
	{
		this.x = x;
		this.z = z;
	}

	public static bool operator ==(PathPoint pathPoint1, PathPoint pathPoint2)
	{
		return pathPoint1.x == pathPoint2.x && pathPoint1.z == pathPoint2.z;
	}

	public static bool operator !=(PathPoint pathPoint1, PathPoint pathPoint2)
	{
		return pathPoint1.x != pathPoint2.x || pathPoint1.z != pathPoint2.z;
	}

	public static PathPoint operator +(PathPoint pathPoint1, PathPoint pathPoint2)
	{
		return new PathPoint(pathPoint1.x + pathPoint2.x, pathPoint1.z + pathPoint2.z);
	}

	public static PathPoint operator -(PathPoint pathPoint1, PathPoint pathPoint2)
	{
		return new PathPoint(pathPoint1.x - pathPoint2.x, pathPoint1.z - pathPoint2.z);
	}

	/// <summary>
	/// Scales and rounds each axis: (3, 5) times 0.5 gives (2, 2), because Mathf.RoundToInt rounds
	/// halves to even.
	/// </summary>
	public static PathPoint operator *(PathPoint pathPoint1, float multiplier)
	{
		return new PathPoint(Mathf.RoundToInt(pathPoint1.x * multiplier), Mathf.RoundToInt(pathPoint1.z * multiplier));
	}

	public bool IsAt(Vector3 position)
	{
		// Casting truncates toward zero, so (2, 0) matches x from 2 up to 2.99 and z from -0.99 to
		// 0.99.
		return x == (int)position.x && z == (int)position.z;
	}

	public Vector3 ToVector3(float height = 0)
	{
		return new Vector3(x, height, z);
	}

	public override bool Equals(object obj)
	{
		PathPoint other = (PathPoint)obj;
		return other == this;
	}

	public override int GetHashCode()
	{
		// The hash is the sum of the coordinates, so (1, 2) and (2, 1) share a hash, though
		// equality still tells them apart.
		return x.GetHashCode() + z.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("({0},{1})", x, z);
	}
}
