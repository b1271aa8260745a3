// Stand-in for the Unity engine: AudioSource and AudioClip (no sound; only whether and how long a source plays).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>A host-made clip (Unity makes clips from the art).</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private float _playedFor;

		public float pitch = 1f, volume = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>A blank one-second clip named after the object unless another is set.</summary>
		public AudioClip clip
		{
			get { return ReferenceEquals(_clip, null) ? _clip = new AudioClip(gameObject.name, 1f) : _clip; }
			set { _clip = value; }
		}

		public void Play()
		{
			isPlaying = true;
			_playedFor = 0f;
		}

		public void Stop() { isPlaying = false; }

		internal void Advance(float dt)
		{
			_playedFor += dt;
			if (isPlaying && _playedFor >= clip.length) isPlaying = false;
		}
	}
}
