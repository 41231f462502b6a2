/*
 * Shows a centered IMGUI login window once the Badumna facade exists. Pressing the Login button or
 * Enter hides the window for good and logs in with the entered name.
 */
using UnityEngine;

public class LoginScreen : MonoBehaviour {

	private bool hideLoginWindow;
    private Rect windowRect;
    public string UserName { get; private set; }
    public bool HaveLogin { get; private set; }

    void Start()
    {
        // Unity's integer Random.Range excludes the upper bound, so default names run from Player0
        // to Player99.
        UserName = "Player" + Random.Range(0, 100);

        hideLoginWindow = false;
        // A 200 by 80 window, scaled by GuiScale and centered: at scale 1 on an 800 by 600 screen
        // it sits at 300, 260.
        windowRect = new Rect(Screen.width / 2 - 100 * GameManager.Manager.GuiScale, Screen.height / 2 - 40 * GameManager.Manager.GuiScale, 200 * GameManager.Manager.GuiScale, 80 * GameManager.Manager.GuiScale);
    }

    void OnGUI()
    {
        if (hideLoginWindow || Network.Badumna == null)
        {
            return;
        }

        windowRect = GUI.Window(0, windowRect, LoginWindow, "Login");
    }

	private void LoginWindow (int id)
	{
		GUILayoutOption[] options = { GUILayout.Width(100 * GameManager.Manager.GuiScale), GUILayout.Height(20 * GameManager.Manager.GuiScale) };

        GUILayout.BeginHorizontal();
        GUILayout.Label("UserName");
        UserName = GUILayout.TextField(UserName, options);
        GUILayout.EndHorizontal();
		
		bool loginButtonPressed = GUILayout.Button("Login");

		bool enterPressed = (Event.current.type == EventType.KeyDown && Event.current.character == '\n');        
        if (loginButtonPressed || enterPressed)
        {
			DoLogin();
        }
	}

    private void DoLogin()
    {
        hideLoginWindow = true;
        HaveLogin = true;

        Network.LogIntoBadumna(UserName);
    }
}
