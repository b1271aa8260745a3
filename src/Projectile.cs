using UnityEngine;

/// <summary>
/// Some projectile.
/// </summary>
public class Projectile : MonoBehaviour {
	/// <summary>
	/// The lifetime.
	/// </summary>
	public float lifetime = 8;
	/// <summary>
	/// The current lifetime.
	/// </summary>
	private float _currentLifeTime;
	
	/// <summary>
	/// Resets the lifetime.
	/// </summary>
	void Start() {
		_currentLifeTime = lifetime;
	}

	/// <summary>
	/// Updates the <see cref="Projectile"/> object.
	/// Decreases its lifetime and eventually kills it.
	/// </summary>
	void Update() {
		// Dies on the first frame after the countdown reaches zero or below.
		if(_currentLifeTime <= 0.0f)
			Die();
		else
			_currentLifeTime -= Time.deltaTime;
	}

	/// <summary>
	/// Kills the object.
	/// </summary>
	private void Die() {
		// Start runs only once, so the lifetime is refilled here before deactivation. A
		// reactivated projectile therefore gets its full lifetime again.
		ResetLifetime();
		gameObject.active = false;
	}

	/// <summary>
	/// Resets the lifetime.
	/// </summary>
	private void ResetLifetime() {
		_currentLifeTime = lifetime;
	}
}
