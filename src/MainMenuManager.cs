/*
 * Keeps one MainMenu open at a time: SetMenu closes the current menu and opens the given one.
 * Escape and BackButton return to Main, or quit when Main is already current. ShowCredits toggles
 * the credits window.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {
	public MainMenu current;
	public MainMenu Main;
	public Shop Shop;
	public GameObject CreditsWindow;

	// Use this for initialization
	void Start () {
		SetMenu(current);
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyUp (KeyCode.Escape)) {

			if (current != Main) {
				SetMenu (Main);
			} else {
				Application.Quit ();
			}			
		}
	}

	public void SetMenu(MainMenu Menu){
		if (current != null) {
			current.IsOpen = false;
		}
		current = Menu;
		current.IsOpen = true;
	}

	public void BackButton(){
		if (current != Main) {
			SetMenu (Main);
		} else {
			Application.Quit ();
		}
	}

	public void ShowCredits()
	{
		if (CreditsWindow.activeInHierarchy) {
			CreditsWindow.SetActive (false);
		} else {
			CreditsWindow.SetActive (true);
		}
	}
}
