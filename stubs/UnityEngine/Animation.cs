// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip and AnimationEvent (no pose is computed).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public float frameRate = 60f;
		public float length { get; private set; }

		/// <summary>A host-made clip (Unity makes clips from the art).</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public float speed = 1f, time, weight;
		public int layer;
		public AnimationBlendMode blendMode;
		public bool enabled;   // playing

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
	}

	public class Animation : Behaviour
	{
		private readonly List<AnimationState> states = new List<AnimationState>();
		private readonly List<AnimationState> queued = new List<AnimationState>();

		/// <summary>The state of that name; a blank one-second clip stands in where the art is missing.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = states.Find(s => s.name == name);
				if (state == null)
				{
					state = new AnimationState(new AnimationClip(name, 1f), name);
					states.Add(state);
				}
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name) { return states.Exists(s => s.enabled && s.name == name); }

		/// <summary>Plays the state from where its time stands and stops the others of its layer.</summary>
		public void Play(string animation)
		{
			AnimationState state = this[animation];
			queued.RemoveAll(s => s.layer == state.layer);
			StartState(state);
		}

		// Fading is not modelled: a cross-fade is a play.
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		/// <summary>Plays the state without stopping the others.</summary>
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			state.enabled = true;
			state.weight = targetWeight;
		}

		/// <summary>Plays the state once the one playing on its layer ends (at once when nothing plays
		/// there).</summary>
		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (!LayerBusy(state.layer)) StartState(state);
			else queued.Add(state);
			return state;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation);
		}

		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states) Rewind(s);
		}

		public void Stop(string name)
		{
			queued.RemoveAll(s => s.name == name);
			foreach (AnimationState s in states)
				if (s.name == name) Rewind(s);
		}

		private bool LayerBusy(int layer) { return states.Exists(s => s.enabled && s.layer == layer); }

		private static void Rewind(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		private void StartState(AnimationState state)
		{
			foreach (AnimationState s in states)
				if (s != state && s.layer == state.layer) Rewind(s);
			state.enabled = true;
			state.weight = 1f;
		}

		/// <summary>Moves each playing state's time by speed x dt, ends it at the clip's end (its start for a
		/// negative speed), fires the events passed, then starts queued states whose layer is free.</summary>
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled || s.speed == 0f) continue;
				float from = s.time, to = from + s.speed * dt;
				bool forward = s.speed > 0f, ended = forward ? to >= s.length : to <= 0f;
				if (ended) Rewind(s);
				else s.time = to;
				foreach (AnimationEvent e in s.clip.events.ToArray())
				{
					bool passed = forward ? e.time >= from && (ended || e.time < to) : e.time <= from && (ended || e.time > to);
					if (passed && !destroyed && go.active) go.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				}
			}
			foreach (AnimationState s in queued.ToArray())
				if (!LayerBusy(s.layer))
				{
					queued.Remove(s);
					StartState(s);
				}
		}
	}
}
