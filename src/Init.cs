/*
 * Startup scene script: sets the testing flag, picks the server base address from it, initializes
 * Country and Server, then loads the first scene that matches the flag.
 */
using UnityEngine;


public class Init : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Game.isTesting = true;
		User.isTestUser = Game.isTesting;
			
		string location = string.Empty;
		
		if (Game.isTesting) location = "http://dev.example:88/wm/";
		else location = "http://203.0.113.10/wm/";
		
		Country.Initialize();
		Server.Initialize(location, location, ThreadPriority.Normal);
		
		if (Game.isTesting) {
			Application.LoadLevel("_loadMatch");
		}
		else Application.LoadLevel("_menuLogin");
		
	}
	
}
