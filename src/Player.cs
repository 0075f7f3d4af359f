/*
 * Keeps a count of consecutive wins in PlayerPrefs: each win adds one, and any loss resets it to
 * zero.
 */
using UnityEngine;

public static class Player
{
	static Player()
	{
		winStack = PlayerPrefs.GetInt("WinStack");
	}

	public static int winStack { get; private set; } 


	public static void OnEndGame(bool isWon)
	{
		if(isWon)
		{
			++winStack;
		}
		else
		{
            winStack = 0;
		}

        PlayerPrefs.SetInt("WinStack", winStack);
	}
}
