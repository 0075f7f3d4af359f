/*
 * Holds one grid cell's height estimate. A new height is taken only after enough samples above the
 * current value have been counted, and MarkBuild records the height that was last built.
 */
using UnityEngine;

public class HeightPair
{
    public int height { get; private set; }

    public int prevHeight { get; private set; }

    public bool isBuild { get; private set; }

    public int numOfPoint;

    public void Init(int h)
    {
        height = h;

        numOfPoint = int.MaxValue;
    }

    public void AddHeight(int h, int minPoint)
    {
        // Only heights 1 to 3 steps above the current one count; at height 2, samples of 3, 4 or 5
        // pass and samples of 2 or 6 are ignored.
        if (h <= height || h >= height + 4)
            return;

        // After Init numOfPoint is int.MaxValue, so the first valid sample is taken at once. Each
        // later raise needs minPoint more samples first, whatever heights those samples had.
        if (numOfPoint >= minPoint)
        {
            height = h;
            isBuild = false;
            numOfPoint = 0;
        }
        else
        {
            numOfPoint++;
        }
    }

    public void MarkBuild()
    {
        prevHeight = height;
        isBuild = true;
        numOfPoint = 0;
    }
}
