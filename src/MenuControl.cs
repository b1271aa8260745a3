/*
 * Drives the title screen as a small state machine. Once timeUntilStart elapses the logo fades in,
 * any key brings up the buttons, vertical input moves the selection, and Merge or Special
 * activates it. The presentation option hides the buttons and shows sheets paged with horizontal
 * input, while Escape, Merge or Special return to the menu. Starting the game sets state -1, which
 * matches no branch; it then plays a camera fade and loads the level one second later.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour 
{
	public float timeUntilStart = 2f;
	public AudioSource navAudioSource;
	public AudioSource enterAudioSource;
	public AudioSource musicAudioSource; 
	public Animation mainCameraAnimation;
	public GameObject logo;
	public GameObject whitePlane;
	public GameObject[] buttons;
	public GameObject[] presentationSheets;
	int _state = 0;	// 0: Startup; 1: Start/Hide Text; 2: Menu; 3: Showing \w Menu 
	int _selectedButton = 0;
	float menuCooldown = 0;
	int _presentationSheet = 0;
	float _presentationCooldown = 0;
	
	void Start () 
	{
        Screen.showCursor = false;
	}
	
	void Update () 
	{   
        // Checked before the timer and cooldown and followed by a return, so leaving the sheets
        // wins over paging in the same frame.
        if (_state == 3)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Merge") || Input.GetButtonDown("Special"))
            {
                presentationSheets[_presentationSheet].SendMessage("FadeOut");
                FadeInMenu();
                _state = 2;
                return;
            }
        }

        // Limits selection changes to one per 0.3 s while the stick is held.
        if (menuCooldown > 0) menuCooldown -= Time.deltaTime;
		
		if (timeUntilStart > 0) 
		{
			timeUntilStart -= Time.deltaTime;
		} else if (_state == 0)
		{
			StartUp();
		} else if (_state == 1 && Input.anyKeyDown)
		{
			FadeInMenu();
		} else if (_state == 2 && Input.GetAxis("Vertical") != 0 && menuCooldown <= 0)
		{
			ChangeMenuSelection();
		} else if (_state == 3 && Input.GetAxis("Horizontal") != 0)
        {
            ChangeSheet();
        } else if (_state == 2)
		{
			if (Input.GetButtonDown("Merge") || Input.GetButtonDown("Special"))
			{
				Execute();
			}
		}
	}
	
	void StartUp()
	{
		logo.SendMessage("FadeIn");
		_state = 1;
	}
	
	void FadeInMenu()
	{
		musicAudioSource.volume = 0.5f;
		logo.SendMessage("FadeOut");
		whitePlane.SendMessage("FadeIn");
		foreach (GameObject button in buttons)
		{
			button.SendMessage("FadeIn");
		}
		// With the axis at rest, this only re-highlights the current button and plays the
		// navigation sound.
		ChangeMenuSelection();
		_state = 2;
	}
	
	void FadeOutMenu()
	{
		foreach (GameObject button in buttons)
		{
			button.SendMessage("FadeOut");
		}
		_state = 3;
        presentationSheets[_presentationSheet].SendMessage("FadeIn");
    }
	
	void ChangeMenuSelection()
	{
		menuCooldown = 0.3f;
		float change = Input.GetAxis("Vertical");
		if (change < 0) 
		{
			// Down steps forward and up steps back, both wrapping: with 3 buttons, going down from
			// 2 reaches 0 and going up from 0 reaches 2.
			_selectedButton = ++_selectedButton % buttons.Length;
		} else if (change > 0)
		{
			_selectedButton = --_selectedButton < 0 ? buttons.Length - 1 : _selectedButton;
		}
		foreach (GameObject button in buttons)
		{
			if (button != buttons[_selectedButton])
			{
				button.SendMessage("Deselect");
			}
		}
		buttons[_selectedButton].SendMessage("Select");
		navAudioSource.Play();
    }

    void ChangeSheet()
    {
        // The cooldown is only counted down here. That happens only while horizontal input is held
        // in state 3, so releasing the stick pauses it.
        if (_presentationCooldown <= 0)
        {
            float change = Input.GetAxis("Horizontal");
            presentationSheets[_presentationSheet].SendMessage("FadeOut");
            if (change < 0)
            {
                _presentationCooldown = 1f;
                _presentationSheet = ++_presentationSheet % presentationSheets.Length;
            }
            else if (change > 0)
            {
                _presentationCooldown = 1f;
                _presentationSheet = --_presentationSheet < 0 ? presentationSheets.Length - 1 : _presentationSheet;
            }

            presentationSheets[_presentationSheet].SendMessage("FadeIn");
            navAudioSource.Play();
        }
        else
        {
            _presentationCooldown -= Time.deltaTime;
        }
    }
	
	void Execute()
	{
		// Button 0 starts the game, button 1 quits and button 2 shows the presentation sheets.
		switch (_selectedButton) {
		case 0:
			StartGame();
			break;
		case 1:
            Application.Quit();
			break;
		case 2:
			FadeOutMenu();
			break;
		default:
			break;
		}
		// The enter sound plays for every selection, including indices the switch does not handle.
		enterAudioSource.Play();
	}
	
    void StartGame()
	{
		_state = -1;
		mainCameraAnimation.Play("cameraFadeOut");
        Invoke("LoadLevel", 1f);
	}

    void LoadLevel()
    {
        Application.LoadLevel("BedLevel");
    }
}
