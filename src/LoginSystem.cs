/*
 * Drives a login and registration screen. Each frame, Update copies the visible box's fields into
 * username, email and password, disables the button of the box already shown, and shows message
 * whenever it is not empty. Register and Login check those copied values, post them as a form to
 * the server, and start a coroutine that waits for the reply. The coroutine writes the reply or
 * the error into message; on success it stores the username in GameData and saves it. Offline mode
 * and GO load AfterLoginScene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LoginSystem : MonoBehaviour {
	public static LoginSystem Instance;
	public string AfterLoginScene;

	public GameObject LoginBox;
	public GameObject RegisterBox;
	GameObject CurrentBox;
	[Header("UI")]

	public UIInput Reg_EmailInput;
	public UIInput Reg_UsernameInput;
	public UIInput Reg_PasswordInput;
	public UIInput Reg_RepasswordInput;
	public UIInput Log_UsernameInput;
	public UIInput Log_PasswordInput;

	public UILabel Label_Message;
	public UISprite Sp_MessageBox;
	public UIButton Reg_Button;
	public UIButton Log_Button;

	//Player Info
	public static string username=string.Empty;
    public static string email = string.Empty;
    string password=string.Empty;	
	string repassword=string.Empty;
	string message=string.Empty;

	// Use this for initialization
	void Start () {
		Instance = this;
		SwitchBox (LoginBox);
		Reg_PasswordInput.inputType = UIInput.InputType.Password;
		Reg_RepasswordInput.inputType = UIInput.InputType.Password;
		Log_PasswordInput.inputType = UIInput.InputType.Password;
		Saver.LoadUsername();
	}
	
	// Update is called once per frame
	void Update () {
		// Register, Login and offlinemode clear message first, so the box shows only the latest
		// result.
		if (message != string.Empty) {
			Sp_MessageBox.gameObject.SetActive (true);
			Label_Message.text = message;
		} else {
			Sp_MessageBox.gameObject.SetActive (false);
		}
		if (CurrentBox == LoginBox) {
			Log_Button.isEnabled = false;
			Reg_Button.isEnabled = true;			
			username = Log_UsernameInput.value;
			password = Log_PasswordInput.value;
		}
        if (CurrentBox == RegisterBox)
        {
			username = Reg_UsernameInput.value;
			email = Reg_EmailInput.value;
			password = Reg_PasswordInput.value;
			repassword = Reg_RepasswordInput.value;
			Log_Button.isEnabled = true;
			Reg_Button.isEnabled = false;
		}

		Saver.LoadUsername();
	}

	public void Register()
    {
		message = string.Empty;
        // These checks use the values Update copied in the most recent frame, not the input fields
        // directly.
        if (username == string.Empty || email == string.Empty || password == string.Empty)
        {
            Sp_MessageBox.color = Color.red;
			message += "Please enter all the fields \n";		
		}
		else if (password == repassword &&  Reg_EmailInput.value.Contains("@"))
        {
			WWWForm form = new WWWForm();
			form.AddField("user_login", username);
			form.AddField("user_email", email);
			form.AddField("user_pass", password);
			WWW w = new WWW("https://game-server.example/register.php", form);			
			StartCoroutine(Reg(w));
		} else {
			Sp_MessageBox.color = Color.red;
			message += "please check your input values \n";
		}
	}

	public void Login() {
		message = string.Empty;
		if (username == string.Empty || password == string.Empty) {
			Sp_MessageBox.color = Color.red;
			message += "Please enter all the fields \n";
		}
        else
        {
			WWWForm form = new WWWForm();
			form.AddField("user_login", username);
			form.AddField("user_pass", password);
			WWW w = new WWW("https://game-server.example/login.php", form);			
			StartCoroutine(Log(w));
		}
	}

	public void offlinemode() {
		message = string.Empty;
		// GameData.username is set by a successful Reg or Log, or by Saver.LoadUsername.
		if (GameData.username != null) {
			GO ();
		} else {
			message += "Please register atleast one username in order to use offline mode";
		}
	}

	public IEnumerator Reg(WWW w){
		yield return w;
		// A null w.error means the request completed; the reply text is shown as is, and the
		// username is stored and saved.
		if(w.error==null)
		{
			Sp_MessageBox.color = Color.green;
			message += w.text;
			GameData.username = username;
			Saver.SaveUsername ();
		}else{
			Sp_MessageBox.color = Color.red;
			message +="ERROR: " + w.error + "\n";
		}
	}

	public IEnumerator Log(WWW w)
	{
		yield return w;
		if(w.error==null)
		{
			Sp_MessageBox.color = Color.green;
			message += w.text;
			GameData.username = username;
			Saver.SaveUsername ();
		}else{
			Sp_MessageBox.color = Color.red;
			message +="ERROR: " + w.error + "\n";
		}
	}

	public void SwitchBox(GameObject Box)
	{
		// Hides the previous box, if there is one, shows the new box, and records it as
		// CurrentBox, which Update reads.
		if (CurrentBox == null) {
			Box.SetActive (true);
		}
		if (CurrentBox != null) {
			CurrentBox.SetActive (false);
			Box.SetActive (true);
		}
		CurrentBox = Box;

	}
	public void GO()
	{
        // Started by name, so it must match the Load coroutine below.
        StartCoroutine("Load");
	}
	IEnumerator Load()
	{
		yield return SceneManager.LoadSceneAsync(AfterLoginScene);
	}
}
