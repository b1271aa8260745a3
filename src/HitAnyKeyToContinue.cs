using UnityEngine;

/// <summary>
/// Returns to MainMenu on any key, but only after a 3 second grace period.
/// </summary>
public class HitAnyKeyToContinue : MonoBehaviour
{
	private bool _isActive;
	// Use this for initialization
	void Start ()
	{
        Screen.showCursor = false;
		// Keys held or pressed during the first 3 seconds are ignored.
		Invoke("Activate", 3.0f);
	}

	private void Activate()
	{
		_isActive = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_isActive && Input.anyKeyDown)
		{
			Application.LoadLevel("MainMenu");
		}
	}
}
