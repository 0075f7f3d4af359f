/*
 * Builds an immediate-mode test screen of buttons that call the Facebook helpers and log or
 * display what they return. It captures a screenshot at startup, then redraws every frame in
 * OnGUI. The base-class column helpers split the buttons into two groups: session and sharing
 * actions, then requests, profile and player printing that rely on an existing login.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using CalriRio;


public class GameFacebookDemo : MonoBehaviourGUI
{
	const string SCREENSHOT_FILENAME = "GameFacebookDemoScreenshot.png";

	[SerializeField]
	GameObject _cubeGO;

	void Start()
	{
		// Runs once when the component starts and writes the screenshot under a fixed file name.
		Application.CaptureScreenshot( SCREENSHOT_FILENAME );
	}

	void OnGUI()
	{
		// Changes the shared skin's label alignment, so it affects every label drawn with this
		// skin.
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// The first endColumn receives true and the last receives false. Between them, the second
		// group of buttons is drawn after the first.
		beginColumn();
		ShowBasicColumn();

		endColumn(true);
		ShowLoggedInColumn();

		endColumn(false);
	}

	void ShowBasicColumn()
	{
	
		if( GUILayout.Button( "Login" ) )
			GameFacebookManager.Login();

		if( GUILayout.Button( "Logout" ) )
			GameFacebookManager.Logout();

		if( GUILayout.Button( "isLoggedIn?" ) )
			Debug.Log( "GameFacebookManager.isLoggedIn=" + GameFacebookManager.isLoggedIn );

		if( GUILayout.Button( "Show Access Token" ) )
		{
			var accessToken = FacebookCombo.getAccessToken();
			Debug.Log( "Access token: " + accessToken );
		}

		if( GUILayout.Button( "Show Granted Permissions" ) )
		{
			var permissions = FacebookCombo.getSessionPermissions();
			// The permission list is joined into one string for a single log line.
			Debug.Log( "Granted Permissions: " + StringUtils.ListToString( permissions ) );
		}

		if( GUILayout.Button( "Get App Launch URL" ) )
			Debug.Log( "App Launch URL: " + FacebookCombo.getAppLaunchUrl() );

		 
		if( GUILayout.Button( "Show Share Dialog" ) )
		{
			GameFacebookManager.ShowShareDialog( Application.productName );
		}
	}

	void ShowLoggedInColumn()
	{
		if ( GUILayout.Button( "Send Game Request" ) )
		{
			GameFacebookManager.SendGameRequest( "Send Game Request", Application.productName );
		}
		if( GUILayout.Button( "Send Game Request To First 2 Friends" ) )
		{
			// Assumes the friend list holds at least two entries. With fewer, indexing past the
			// end fails.
			var friendIdsToInviteList = new List<string>()
			{ 
				GameFacebookState.friendPlayers[ 0 ].id, 
				GameFacebookState.friendPlayers[ 1 ].id,
			};
			GameFacebookManager.SendGameRequest( "Send Game Request", Application.productName, friendIdsToInviteList );
		}
		
		if( GUILayout.Button( "Print Requests" ) )
		{
			GameFacebookState.PrintRequests();
		}

		if ( GUILayout.Button( "Show Profile Image" ) )
		{
			// Puts the fetched profile picture on the referenced cube's material, or logs an error
			// if no image has been loaded yet.
			if ( GameFacebookState.myProfileImage != null )
				_cubeGO.GetComponent<Renderer>().material.mainTexture = GameFacebookState.myProfileImage;
			else
				Debug.LogError( "No profile image existed" );
		}
		if( GUILayout.Button( "Re-Initialize" ) )
		{
			GameFacebookManager.ReInitialize();
		}
		if( GUILayout.Button( "Print My Player" ) )
		{
			GameFacebookState.PrintMyPlayer();
		}
		if( GUILayout.Button( "Print Friend Players" ) )
		{
			GameFacebookState.PrintFriendPlayers();
		}
	}
}
