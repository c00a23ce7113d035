/*
 * Plays the intro as a coroutine. It shows the first logo for 4 seconds, hides it, and after 1
 * second shows the second for 2 seconds. After one more second it activates the startup screen and
 * calls StartUp.Instance.StartLoad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogoIntro : MonoBehaviour {
	public Image SyvanexLogo;
	public Image Y29Logo;
	public GameObject SoleDefenseStartupScreen;
	// Use this for initialization
	void Start () {
		StartCoroutine ("Play");
		print (Application.persistentDataPath);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	IEnumerator Play()
    {
        // Mathf.Lerp clamps t to 1, so alpha jumps straight to 255 here and later to 0, with no
        // fade.
        SyvanexLogo.color = new Color(255, 255, 255, Mathf.Lerp(0, 255, 10f));
        yield return new WaitForSeconds(4f);
        SyvanexLogo.color = new Color(255, 255, 255, Mathf.Lerp(255, 0, 10f));
		yield return new WaitForSeconds (1);
		Y29Logo.color = new Color (255, 255, 255, Mathf.Lerp (0, 255, 10f));
		yield return new WaitForSeconds (2);
		Y29Logo.color = new Color (255, 255, 255, Mathf.Lerp (255, 0, 10f));
		yield return new WaitForSeconds (1);
		SoleDefenseStartupScreen.SetActive (true);
		StartUp.Instance.StartLoad ();
	}
}
