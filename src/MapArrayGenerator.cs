/*
 * Builds a random walk on a 20 by 20 string grid and logs the grid with Debug.Log as soon as it is
 * constructed. A random cell is marked "S", and nextPath walks recursively from it. At each step
 * getHeuristics scores the four neighbours, maxFromIntArray picks the best one with random
 * tie-breaking, and each empty cell entered receives its depth as text. The walk can write "F" on
 * its last cell once depth exceeds MIN_LENGTH, and getIm returns the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapArrayGenerator
{
	public static int MAX_ROWS = 20;
	public static int MAX_COLS = 20;

	public static int MAX_LENGTH = 300;
	public static int MIN_LENGTH = 150;

	string[,] im;

	int numRow;
	int numCol;

	Vector2 startingPosition;

	public MapArrayGenerator()
	{
			init ();
		PrintMap();
	}

	void init()
	{
		numRow = MAX_ROWS;
		numCol = MAX_COLS;

		im = new string[numRow, numCol];

		startingPosition = getRandomStartingPosition ();

		generateMap ();
	}

	void generateMap()
	{
		setStringToMap ("S", startingPosition);
		nextPath(startingPosition, -1, 0);
	}

	/// <summary>
	/// Direction indices are 0 = x-1, 1 = y+1, 2 = x+1 and 3 = y-1, the same as in
	/// getNextPositionBasedOnDirection. Out-of-grid directions keep the lowest int score. Repeating
	/// lastDirection adds a random 0 to 2.
	/// </summary>
	int[] getHeuristics(Vector2 pos, int lastDirection)
	{
		int[] heuristics = new int[4]{int.MinValue,int.MinValue,int.MinValue,int.MinValue};

		Vector2 left = new Vector2 (pos.x - 1, pos.y);
		Vector2 up = new Vector2 (pos.x, pos.y + 1);
		Vector2 right = new Vector2 (pos.x + 1, pos.y);
		Vector2 down = new Vector2 (pos.x, pos.y - 1);

		if (pos.x - 1 >= 0) 
		{
			heuristics[0] = getHeuristicForPositionBasedOnNumSurroundings(left);
			if(lastDirection == 0)
				heuristics[0] += Random.Range(0, 3);
		}

		if (pos.y + 1 < MAX_COLS) 
		{
			heuristics[1] = getHeuristicForPositionBasedOnNumSurroundings(up);
			if(lastDirection == 1)
				heuristics[1] += Random.Range(0, 3);
		}

		if (pos.x + 1 < MAX_ROWS) 
		{
			heuristics[2] = getHeuristicForPositionBasedOnNumSurroundings(right);
			if(lastDirection == 2)
				heuristics[2] += Random.Range(0, 3);
		}

		if (pos.y - 1 >= 0)
		{
			heuristics[3] = getHeuristicForPositionBasedOnNumSurroundings(down);
			if(lastDirection == 3)
				heuristics[3] += Random.Range(0, 3);		
		}

		return heuristics;
	}

	/// <summary>
	/// Scores -100 for a visited cell or one with 1 or 2 empty neighbours, and 15 otherwise;
	/// nextPath treats any best score of 5 or less as a dead end. For example, a corner cell with
	/// nothing visited has 2 empty neighbours and scores -100.
	/// </summary>
	int getHeuristicForPositionBasedOnNumSurroundings(Vector2 pos)
	{
		if (im [(int)pos.x, (int)pos.y] != null || numEmptySurrounding (pos) == 1 || numEmptySurrounding(pos) == 2)
			return -100;
		
		return 15;
	}

	/// <summary>
	/// Each call handles lastPos, reached by direction dir (-1 on the first call), and recurses at
	/// most once. The stack therefore grows one frame per cell, up to MAX_LENGTH + 1 nested calls.
	/// </summary>
	public void nextPath(Vector2 lastPos, int dir, int depth)
	{
		int[] heuristics = getHeuristics (lastPos, dir);

		int max = maxFromIntArray (heuristics);

		// On a dead end or at the step limit: past MIN_LENGTH the cell becomes "F" and recursion
		// stops; otherwise the walk still carries on in the chosen direction.
		if (heuristics [max] <= 5 || depth >= MAX_LENGTH)
		{
			if (depth > MIN_LENGTH)
			{
				im [(int)lastPos.x, (int)lastPos.y] = "F";
			}
			else
			{
				if (im [(int)lastPos.x, (int)lastPos.y] != null) 
				{
					if (im [(int)lastPos.x, (int)lastPos.y] == "S") 
					{
						nextPath (getNextPositionBasedOnDirection (lastPos, max), max, depth + 1);
					}
				} 
				else 
				{
					im [(int)lastPos.x, (int)lastPos.y] = (depth).ToString();
					nextPath (getNextPositionBasedOnDirection (lastPos, max), max, depth + 1);
				}
			}
		}
		else 
		{
			if (im [(int)lastPos.x, (int)lastPos.y] != null) 
			{
				if (im [(int)lastPos.x, (int)lastPos.y] == "S") 
				{
					nextPath (getNextPositionBasedOnDirection (lastPos, max), max, depth + 1);
				}
			} 
			else 
			{
				// The start call is depth 0, so the first cell entered after "S" holds "1".
				im [(int)lastPos.x, (int)lastPos.y] = (depth).ToString();
				nextPath (getNextPositionBasedOnDirection (lastPos, max), max, depth + 1);
			}
		}
	}

	/// <summary>
	/// Indices follow the same 0 to 3 order as getHeuristics, and off-grid neighbours count as not
	/// empty.
	/// </summary>
	bool[] nextEmpty(Vector2 pos)
	{
		bool[] returnVal = new bool[]{false,false,false,false}; 

		if(isEmpty(new Vector2(pos.x - 1, pos.y)))
			returnVal[0] = true;
		if(isEmpty(new Vector2(pos.x, pos.y + 1)))
			returnVal[1] = true;
		if(isEmpty(new Vector2(pos.x + 1, pos.y)))
			returnVal[2] = true;
		if(isEmpty(new Vector2(pos.x, pos.y - 1)))
			returnVal[3] = true;

		return returnVal;
	}

	int numEmptySurrounding(Vector2 pos)
	{
		bool[] b = nextEmpty (pos);
		int returnVal = 0;

		for(int i = 0; i < b.Length; i++)
		{
			if(b[i] == true)
				returnVal++;
		}

		return returnVal;
	}

	bool isEmpty(Vector2 testPos)
	{
		if (testPos.x >= 0 && testPos.y >= 0 && testPos.x < MAX_ROWS && testPos.y < MAX_COLS && im [(int)testPos.x, (int)testPos.y] == null)
			return true;
		return false;
	}

	Vector2 getNextPositionBasedOnDirection(Vector2 pos, int dir)
	{
		switch (dir) 
		{
			case 0:
				return new Vector2 (pos.x - 1, pos.y);
			case 1:
				return new Vector2 (pos.x, pos.y + 1);
			case 2:
				return new Vector2 (pos.x + 1, pos.y);
			case 3:
				return new Vector2 (pos.x, pos.y - 1);
		}
		return new Vector2 (-1, -1);
	}

	void setStringToMap(string s, Vector2 pos)
	{
		im [(int)pos.x, (int)pos.y] = s;
	}

	void setIntToMap(int i, Vector2 pos)
	{
		setStringToMap (i.ToString (), pos);
	}

	Vector2 getRandomStartingPosition()
	{
		// Unity's integer Random.Range excludes its upper bound, so each coordinate lies in 0 to
		// 18 and the start never sits on the last row or column.
		return new Vector2 (Random.Range (0, MAX_ROWS-1), Random.Range (0, MAX_COLS-1));
	}

	Vector2 getRandomStartingPosition(Vector2 min, Vector2 max)
	{
		return new Vector2 (Random.Range (min.x, max.x), Random.Range (min.y, max.y));
	}

	/// <summary>
	/// Returns the index of the largest value, chosen uniformly among ties. For example, {15, -100,
	/// 15, int.MinValue} returns 0 or 2 with equal odds.
	/// </summary>
	static int maxFromIntArray(int[] arr)
	{
		List<int> indexesEquals = new List<int>();

		int max = 0;
		indexesEquals.Add(max);

		for(int i = 1; i < arr.Length; i++)
		{
			if (arr[i] > arr[max])
			{
				indexesEquals.Clear();
				max = i;
				indexesEquals.Add(i);
			}
			else if(arr[i] == arr[max])
			{
				indexesEquals.Add(i);
			}
		}

		return indexesEquals[Random.Range(0,indexesEquals.Count)];
	}

	public string[,] getIm()
	{
		return im;
	}

	public void PrintMap()
	{
		string s = string.Empty;

		for(int i = 0; i < MAX_ROWS; i++)
		{
			for(int j = 0; j < MAX_COLS; j++)
			{
				s += im[i,j] + " | ";
			}
			s += "\n";
		}

		Debug.Log (s);
	}
}
