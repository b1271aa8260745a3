using UnityEngine;

/// <summary>
/// Responsible for random music accents.
/// </summary>
public class MusicController : MonoBehaviour {
	/// <summary>
	/// The audio sources of accent audio clips.
	/// </summary>
	public AudioSource[] accentAudioSources;
	/// <summary>
	/// The audiosource of an extra scary accent audio clip.
	/// </summary>
	public AudioSource horrorAudioSource;
	/// <summary>
	/// The current accent.
	/// </summary>
	private int _currentAccent;
	/// <summary>
	/// The seconds remaining until the next accent is played.
	/// </summary>
	private float _secondsUntilNextAccent = 9.0f;
	/// <summary>
	/// The current level.
	/// </summary>
	private int _currentLevel;
	
	/// <summary>
	/// Initializes the <see cref="MusicController"/> object.
	/// Subscribes to events.
	/// </summary>
	void Start () {
		EventMessenger.Subscribe(this, EventTypes.CTRL_MOVE_CHANGELEVEL, "OnChangeLevel");
		EventMessenger.Subscribe(this, EventTypes.INTR_FIRSTQUAKE, "PlayHorrorAccent");
	}

	/// <summary>
	/// Counts down and plays the next audio accent when due.
	/// </summary>
	void Update () {
		// PlayAccent resets the timer, so exactly one accent plays each time it runs out.
		if(_secondsUntilNextAccent <= 0.0f)
			PlayAccent();
		else
			_secondsUntilNextAccent -= Time.deltaTime;
	}

	/// <summary>
	/// Plays a regular audio accent at random intervals.
	/// </summary>
	void PlayAccent() {
		switch(_currentLevel) {
			// Levels other than 0 to 2 leave the source's previous volume unchanged.
			case 0: accentAudioSources[_currentAccent].volume = 0.40f; break;
			case 1: accentAudioSources[_currentAccent].volume = 0.25f; break;
			case 2: accentAudioSources[_currentAccent].volume = 0.10f; break;
		}

		accentAudioSources[_currentAccent].Play();
		// The next gap is the clip length plus 8 to 20 seconds. For example, a 3 second clip gives
		// 11 to 23 seconds.
		_secondsUntilNextAccent = accentAudioSources[_currentAccent].clip.length + Random.Range(8f, 20f);

		// Higher levels cycle through fewer sources. For example, with 5 sources on level 2 only
		// indices 0 to 2 are used.
		_currentAccent = (_currentAccent + 1) % (accentAudioSources.Length - _currentLevel);
	}

	/// <summary>
	/// Play a scary horror accent.
	/// </summary>
	void PlayHorrorAccent() {
		// Fade out other accent first.
		if(_secondsUntilNextAccent > 0.0f)
			animation.Play("Fade Out");

		horrorAudioSource.Play();
		// Shares the accent timer, so regular accents are postponed until this clip and its gap
		// have passed.
		_secondsUntilNextAccent = horrorAudioSource.clip.length + Random.Range(5f, 15f);
	}

	/// <summary>
	/// Called when changing levels.
	/// Sets the new current level.
	/// </summary>
	/// <param name="newLevel">New level.</param>
	private void OnChangeLevel(int newLevel) {
		_currentLevel = newLevel;
	}
}
