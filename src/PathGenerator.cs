/*
 * Carves a seeded random path across a rows by cols grid, starting from a 2 by 2 "S" block at the
 * house position, and may add a second branch. mapDensity steers the walk: every entered cell
 * gains 1000 and its neighbours gain 1, and MoveToNextBestSpot moves to a least-dense neighbour.
 * Each newly entered cell gets its step number in im and is inserted at the front of pathPoints. A
 * main walk that gets boxed in or fails to reach a grid edge restarts through FindPath. step and
 * hasSecondPath are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathGenerator
{
	public static int step = 0;
    public static bool hasSecondPath = false;
    private bool doingSecondaryPath = false;

	string[,] im;
	int[,] mapDensity;

	public List<PathPoint> pathPoints = new List<PathPoint>();
	public int splitStep = -1;
	public int secondaryStartStep = -1;
	
	int rows = 20;
	int cols = 20;
	int minSteps = 10;
	private int threshold;

	private PathPoint currentPathPoint = new PathPoint(0,0);

	private PathPoint startingPathPoint = new PathPoint(0,0);
	private float density = 0.2f;


	/// <summary>
	/// housePosition.x and .z give the start block's lowest corner, and the block also covers x+1
	/// and z+1. Both values must therefore be between 0 and size minus 2.
	/// </summary>
	public PathGenerator(int randomSeed, int width, int height, Vector3 housePosition, float inputDensity = -1)
	{
		rows = width;
		cols = height;
		if(inputDensity == -1)
			density = (RandomUtils.Value(randomSeed) > 0.7f)?0.35f:0.05f;
		else
			density = inputDensity;
		int mod = 16;
		// For a 20 by 20 grid at density 0.05: 400 × 0.05 = 20, plus 16, gives 36 minimum steps,
		// well under the 70% cap.
		minSteps = (int) (width * height * density) +mod;
		int stepMax = (int)(width*height*0.7f);
		if(minSteps > stepMax)
			minSteps = stepMax;
		startingPathPoint = new PathPoint((int)housePosition.x,(int)housePosition.z);
		FindPath(randomSeed);
	}

	public string[,] getIm()
	{
		return im;
	}

	void ResetMap()
	{
		im = new string[rows, cols];
		mapDensity = new int[rows, cols];

		currentPathPoint.x=startingPathPoint.x;
		currentPathPoint.z=startingPathPoint.z;

		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < cols; j++)
			{
				im[i, j] = "oo";
			}
		}

		BlackNeighbours(startingPathPoint.x, startingPathPoint.z);
		BlackNeighbours(startingPathPoint.x, startingPathPoint.z + 1);
		BlackNeighbours(startingPathPoint.x + 1, startingPathPoint.z + 1);
		BlackNeighbours(startingPathPoint.x + 1, startingPathPoint.z);


		BlackNeighbours(startingPathPoint.x, startingPathPoint.z);
		BlackNeighbours(startingPathPoint.x, startingPathPoint.z + 1);
		BlackNeighbours(startingPathPoint.x + 1, startingPathPoint.z + 1);
		BlackNeighbours(startingPathPoint.x + 1, startingPathPoint.z);

		// These assignments replace the 2000-plus totals from the two passes above, leaving start
		// cells at exactly 1000, while each cell bordering the block keeps 2.
		mapDensity[startingPathPoint.x, startingPathPoint.z] = 1000;
		mapDensity[startingPathPoint.x, startingPathPoint.z + 1] = 1000;
		mapDensity[startingPathPoint.x + 1, startingPathPoint.z + 1] = 1000;
		mapDensity[startingPathPoint.x + 1, startingPathPoint.z] = 1000;

		im[startingPathPoint.x, startingPathPoint.z] = "S";
		im[startingPathPoint.x, startingPathPoint.z + 1] = "S";
		im[startingPathPoint.x + 1, startingPathPoint.z + 1] = "S";
		im[startingPathPoint.x + 1, startingPathPoint.z] = "S";
        pathPoints.Clear();
		step = 0;
        doingSecondaryPath = false;
        hasSecondPath = false;
        splitStep = -1;
        secondaryStartStep = -1;
	}

	void FindPath(int randomSeed)
	{
		ResetMap();
		PathPoint backUpPoint = new PathPoint (0, 0);
		int extraSteps = 0;

		// The first phase makes minSteps moves. The branch point is the first cell reached on an
		// even step count past minSteps / 2 that lies away from the border, and every move from
		// then on adds to extraSteps.
		for(int i = 0; i < minSteps; i++)
		{
			bool continueMoving = MoveToNextBestSpot(randomSeed);
			if (!continueMoving)
			{
				FindPath(randomSeed);
				return;
			}
			
			if(!hasSecondPath && step % 2 == 0 && step > minSteps / 2 && currentPathPoint.x < rows-1 && currentPathPoint.z < cols-1 && currentPathPoint.x > 1 && currentPathPoint.z > 1)
			{
				backUpPoint = currentPathPoint;
				hasSecondPath = true;
				splitStep = step;
			}
				
			if(hasSecondPath)
				extraSteps ++;
		}

		while ((currentPathPoint.x != 0 && currentPathPoint.x != rows-1 && currentPathPoint.z != 0 && currentPathPoint.z != cols-1) && step < minSteps*2)
		{
			bool continueMoving = MoveToNextBestSpot(randomSeed);
			if (!continueMoving)
			{
				FindPath(randomSeed);
				return;
			}
			if(hasSecondPath)
				extraSteps ++;
		}

		if (currentPathPoint.x != 0 && currentPathPoint.x != rows - 1 && currentPathPoint.z != 0 && currentPathPoint.z != cols - 1)
		{
			FindPath(randomSeed);
			return;
		}

		// secondaryStartStep holds the main path's last step number. The branch restarts from
		// backUpPoint while step keeps counting, so branch cells are numbered after the main path.
		if(hasSecondPath && extraSteps > 5)
		{
            secondaryStartStep = (step-1);
            doingSecondaryPath = true;  
            currentPathPoint = backUpPoint;          
            FindSecondPath(randomSeed, extraSteps);
        }
	    else
        {
            hasSecondPath = false;
        }
	}

    /// <summary>
    /// Keeps the branch only if it ends on an edge after at least minSteps + extraSteps total
    /// steps, with a move count within 4 of extraSteps. For example, extraSteps 12 with 17 moves is
    /// rejected: im is restored and the branch's points, which sit first in pathPoints, are
    /// removed.
    /// </summary>
    bool FindSecondPath(int randomSeed, int extraSteps)
    {
	    var backUpMap = (string[,])im.Clone();
	    var counts = 0;

	    while(step < minSteps + extraSteps || (currentPathPoint.x != 0 && currentPathPoint.x != rows-1 && currentPathPoint.z != 0 && currentPathPoint.z != cols-1))
	    {
	        var continueMoving = MoveToNextBestSpot(randomSeed);
	        if (!continueMoving)
	        {
                im = backUpMap;
                hasSecondPath = false;
                pathPoints.RemoveRange(0, counts);
                return false;
            }
            
            counts ++;
	    }

	    if (Mathf.Abs(extraSteps - counts) > 4)
	    {
            im = backUpMap;
            hasSecondPath = false;
            pathPoints.RemoveRange(0, counts);
            return false;
	    } 
	    return true;
	}

	/// <summary>
	/// Fails when even the least-dense neighbour is above 1000, meaning the walk is surrounded by
	/// cells it has already entered.
	/// </summary>
	bool MoveToNextBestSpot(int randomSeed)
	{
		int lowest = 1500;
		
		List<PathPoint> possibleNextSpots = new List<PathPoint>();

		if (currentPathPoint.x + 1 < rows)
			possibleNextSpots.Add(new PathPoint(currentPathPoint.x + 1, currentPathPoint.z));
		if (currentPathPoint.x - 1 >= 0)
			possibleNextSpots.Add(new PathPoint(currentPathPoint.x - 1, currentPathPoint.z));
		if (currentPathPoint.z + 1 < cols)
			possibleNextSpots.Add(new PathPoint(currentPathPoint.x, currentPathPoint.z + 1));
		if (currentPathPoint.z - 1 >= 0)
			possibleNextSpots.Add(new PathPoint(currentPathPoint.x, currentPathPoint.z - 1));

		for (int i = 0; i < possibleNextSpots.Count; i++)
		{
			PathPoint n = possibleNextSpots[i];
			int density = mapDensity[n.x, n.z];
			if (density < lowest)
			{
				lowest = density;
			}
		}

		// threshold is left at 0, so only the neighbours tied for the lowest density remain.
		possibleNextSpots.RemoveAll(n => mapDensity[n.x, n.z] > lowest+threshold);


		currentPathPoint = possibleNextSpots[RandomUtils.Range(randomSeed,0,possibleNextSpots.Count)];

		// Infinity loop prevention
		if(mapDensity[currentPathPoint.x, currentPathPoint.z] > 1000)
		{
			return false;
		}

		if(im[currentPathPoint.x, currentPathPoint.z] != "S")
		{
			// D2 pads to two digits: step 7 is stored as "07", and step 123 as "123".
			im[currentPathPoint.x, currentPathPoint.z] = step.ToString("D2");
            pathPoints.Insert(0,currentPathPoint);
			step ++;
		}

		BlackNeighbours(currentPathPoint.x, currentPathPoint.z);
		return true;
	}

	/// <summary>
	/// Marks a cell as entered: +1000 on the cell itself and +1 on each in-grid orthogonal
	/// neighbour, so the walk prefers cells away from its own trail. x and y must themselves be in
	/// range.
	/// </summary>
	void BlackNeighbours(int x, int y)
	{
		mapDensity[x, y] += 1000;

		BlackDot(x + 1, y);
		BlackDot(x - 1, y);
		BlackDot(x, y + 1);
		BlackDot(x, y - 1);
	}

	void BlackDot(int x, int y)
	{
		if (x > rows - 1 || x < 0 || y > cols - 1 || y < 0)
			return;
		mapDensity[x, y] += 1;
	}

	public void PrintMap()
	{
		string s = string.Empty;

		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < cols; j++)
			{
				s += im[i, j] + " | ";
			}
			s += "\n";
		}
		Debug.Log(s);
	}

	public void PrintDesintyMap()
	{
		string s = "Step : "+step+"\n";
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < cols; j++)
			{
				s += mapDensity[i, j].ToString("D4") + " | ";
			}
			s += "\n";
		}
		Debug.Log(s);
	}

}
