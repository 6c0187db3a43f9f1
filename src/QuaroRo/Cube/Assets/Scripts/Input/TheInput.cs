/*
 * Static input queries for gameplay and menus. Most read Unity's Input directly, summing joystick
 * and keyboard or mouse sources, while GetAxis, GetAxisDown and GetAxisUp look up Axis trackers
 * built in Start from the inspector list nameAxis and refreshed each frame in Update. Queries
 * through those trackers return zero until Start has run and log an error for names not in the
 * list. Update also locks or frees the cursor depending on pause, the menu scene and which device
 * moved last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TheInput : Singleton<TheInput>
{
	private TheInput() : base(CtorArg) { }
	/// <summary>
	/// Static, so every instance's Start appends to the same list; with duplicate names the first
	/// match wins.
	/// </summary>
	static List<Axis> axisList = new List<Axis>();

	[SerializeField]
	List<string> nameAxis = new List<string>();

	public static Vector2 Motion()
	{
		float xHorizontal = Input.GetAxis("HJoyLeft");
		float xKeyboard = Input.GetAxis("HKeyboard");
		float yVertical = Input.GetAxis("VJoyLeft");
		float yKeyboard = Input.GetAxis("VKeyboard");

		// The two sources are added, not clamped: stick x 1 plus keyboard x 1 gives 2.
		return new Vector2(xHorizontal, yVertical) + new Vector2(xKeyboard, yKeyboard);
	}

	public static Vector2 RawMotion()
	{
		float xHorizontal = Input.GetAxisRaw("HJoyLeft");
		float xKeyboard = Input.GetAxisRaw("HKeyboard");
		float yVertical = Input.GetAxisRaw("VJoyLeft");
		float yKeyboard = Input.GetAxisRaw("VKeyboard");

		return new Vector2(xHorizontal, yVertical) + new Vector2(xKeyboard, yKeyboard);
	}

	public static Vector2 View()
	{
		float xHorizontal = Input.GetAxis("HJoyRight");
		float xMouse = Input.GetAxis("Mouse X");
		float yVertical = Input.GetAxis("VJoyRight");
		float yMouse = Input.GetAxis("Mouse Y");

		return new Vector2(xHorizontal, yVertical) + new Vector2(xMouse, -yMouse);
	}

	/// <summary>
	/// The devices are scaled differently: stick values are multiplied by the frame time, mouse
	/// deltas divided by it and by 900. At 60 frames per second (deltaTime about 0.0167) a full
	/// stick gives about 0.0167, and a raw mouse delta of 15 gives 15 / 0.0167 / 900, about 1.
	/// </summary>
	public static Vector2 RawView()
	{
		float xHorizontal = Input.GetAxisRaw("HJoyRight") * Time.deltaTime;
		float xMouse = Input.GetAxisRaw("Mouse X") / Time.deltaTime / 900.0f;
		float yVertical = Input.GetAxisRaw("VJoyRight") * Time.deltaTime;
		float yMouse = Input.GetAxisRaw("Mouse Y") / Time.deltaTime / 900.0f;

		return new Vector2(xHorizontal, yVertical) + new Vector2(xMouse, -yMouse);
	}

    public static float ShieldDown()
    {
        if (Input.GetAxisRaw("TriggerLeft") > 0 || Input.GetKey(KeyCode.Mouse1))
        {
            return 1;
        }
        return 0;
    }

	public static float RawViewLock()
	{
		return Input.GetAxisRaw("ViewLock");
	}

	public static float HorizontalMotion()
	{
		return Motion().x;
	}

	public static float RawHorizontalMotion()
	{
		return RawMotion().x;
	}

	public static float VerticalMotion()
	{
		return Motion().y;
	}

	public static float RawVerticalMotion()
	{
		return RawMotion().y;
	}

	public static float HorizontalView()
	{
		return View().x;
	}

	public static float RawHorizontalView()
	{
		return RawView().x;
	}

	public static float VerticalView()
	{
		return View().y;
	}

	public static float RawVerticalView()
	{
		return RawView().y;
	}
	//Default Keyboard : E && Joystick : X
	public static bool ActionDown()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button2) || Input.GetKeyDown(KeyCode.E);
	}

	public static bool ActionActive()
	{
		return Input.GetKey(KeyCode.Joystick1Button2) || Input.GetKey(KeyCode.E);
	}


	public static bool GhostPlaybackDown()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button4) || Input.GetKeyDown(KeyCode.F);
	}

	public static bool GhostRecDown()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button5) || Input.GetKeyDown(KeyCode.R);
	}
	// default Keyboard : Space && Joystick : A
	public static bool JumpDown()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.Space);
	}
	public static bool JumpActive()
	{
		return Input.GetKey(KeyCode.Joystick1Button0) || Input.GetKey(KeyCode.Space);
	}


	public static bool PauseDown()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button7) || Input.GetKeyDown(KeyCode.Escape);
	}
	
	public static bool ViewLock()
	{
		return Input.GetKey(KeyCode.Joystick1Button9) || Input.GetKey(KeyCode.Tab);
	}

	// Default Keyboard : A && Joystick : RT
	public static bool SignDown()
	{
		// GetAxisDown fires only when the trigger reaches exactly full value and needs
		// "TriggerRight" in nameAxis; SignActive below accepts any positive trigger value.
		return Input.GetKeyDown(KeyCode.A) || GetAxisDown("TriggerRight") > 0.0f;
	}
	public static bool SignActive()
	{
		return Input.GetKey(KeyCode.A) || GetAxis("TriggerRight") > 0.0f;
	}
	//Options Section

	public static bool NextOptionPanel()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button5);
	}

	public static bool PreviousOptionPanel()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button4);
	}

	
	// default Keyboard : Escape && Joystick : B
	public static bool CancelDown()
	{
		return Input.GetKeyDown(KeyCode.Joystick1Button1) || Input.GetKeyDown(KeyCode.Escape);
	}
	public static bool CancelActive()
	{
		return Input.GetKey(KeyCode.Joystick1Button1) || Input.GetKey(KeyCode.Escape);
	}

	/// <summary>
	/// Mixes held and edge reads: a held stick returns ±1 every frame, while the cross returns ±1
	/// only on its first full-press frame. Positive is checked first, so stick right with cross
	/// left returns 1.
	/// </summary>
	public static float HorizontalMotionInUI()
	{
		if (GetAxis("HJoyLeft") > 0.0f || GetAxisDown("HCross") > 0.0f)
		{
			return 1;
		}else if (GetAxis("HJoyLeft") < 0.0f || GetAxisDown("HCross") < 0.0f)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Unlike the horizontal version, both sources use edge reads, so holding either yields a
	/// single step.
	/// </summary>
	public static float VerticalMotionInUI()
	{
		if (GetAxisDown("VJoyLeft") > 0.0f || GetAxisDown("VCross") > 0.0f)
		{
			return 1;
		}else if (GetAxisDown("VJoyLeft") < 0.0f || GetAxisDown("VCross") < 0.0f)
		{
			return -1;
		}
		return 0;
	}

	public static float HorizontalMotionDownInUI()
	{
		if (GetAxisDown("HJoyLeft") > 0.0f || GetAxisDown("HCross") > 0.0f)
		{
			return 1;
		}else if (GetAxisDown("HJoyLeft") < 0.0f || GetAxisDown("HCross") < 0.0f)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Linear search by name; an unknown name, or any name before Start fills the list, logs an
	/// error and returns 0.
	/// </summary>
	public static float GetAxisDown(string name)
	{
		for (int i = 0; i < axisList.Count; i++)
		{
			if (name == axisList[i].name)
			{
				return axisList[i].isDown;
			}
		}
		Debug.LogError("Axis : " + name + " is not included");
		return 0.0f;
	}

	public static float GetAxisUp(string name)
	{
		for (int i = 0; i < axisList.Count; i++)
		{
			if (name == axisList[i].name)
			{
				return axisList[i].isUp;
			}
		}
		Debug.LogError("Axis : " + name + " is not included");
		return 0.0f;
	}

	public static float GetAxis(string name)
	{
		for (int i = 0; i < axisList.Count; i++)
		{
			if (name == axisList[i].name)
			{
				return axisList[i].axis;
			}
		}
		Debug.LogError("Axis : " + name + " is not included");
		return 0.0f;
	}

	// Use this for initialization
	void Start ()
	{
		Cursor.lockState = CursorLockMode.Locked;
		for (int i = 0; i < nameAxis.Count; i++)
		{
			Axis newAxis = new Axis();
			newAxis.name = nameAxis[i];
			axisList.Add(newAxis);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// In a pause or the "Menu" scene the cursor follows the device used last: mouse movement
		// frees and shows it, left-stick movement locks and hides it, and the stick check comes
		// second, so it wins when both move in one frame. Elsewhere the cursor is always locked.
		if (ToolBox.gameIsPaused || SceneManager.GetActiveScene().name=="Menu")
		{
			if (Input.GetAxis("Mouse X")!=0 || Input.GetAxis("Mouse Y") != 0)
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
			if (Input.GetAxis("VJoyLeft")!=0 || Input.GetAxis("HJoyLeft")!=0)
			{
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}
		}
		else
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}

		// Edge states are refreshed here, so scripts reading GetAxisDown in their own Update see
		// this frame's or the previous frame's state depending on script execution order.
		for (int i = 0; i < axisList.Count; i++)
		{
			axisList[i].Update();
		}
	}
}
