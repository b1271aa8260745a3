// Replacement for iTween's iTween, written from this project's calls: a component that moves, scales or shakes its object over time, then sends the completion message.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Each tween is an iTween component on the tweened object, run by its own Update. The Hashtable
/// keys are read as the scripts spell them; a tween with "delay" reads its start values when the
/// delay is over. Without "easeType" a tween is linear; without "time" or "speed" it takes 1 second.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutSine, easeInBack, easeOutElastic }

	private enum Kind { MoveTo, MovePath, MoveBy, ScaleTo, ShakePosition, ShakeRotation }

	private const int SamplesPerSegment = 20;

	private Kind _kind;
	private Hashtable _args;
	private EaseType _easeType = EaseType.linear;
	private float _delay, _time, _elapsed;
	private bool _started, _finished;
	private Vector3 _from, _to;          // start and end values; _to is the amount for a shake
	private Vector3[] _path;

	// ---- The calls the scripts make ----

	/// <summary>"position", or "path" (Vector3[] or Transform[]) with "moveToPath" and "orientToPath".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args.Contains("path") ? Kind.MovePath : Kind.MoveTo, args);
	}

	/// <summary>"scale".</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ScaleTo, args);
	}

	/// <summary>Moves by amount in world space.</summary>
	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.MoveBy, new Hashtable { { "amount", amount }, { "time", time } });
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, new Hashtable { { "amount", amount }, { "time", time } });
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakeRotation, new Hashtable { { "amount", amount }, { "time", time } });
	}

	/// <summary>Ends every tween on the object where it stands, without completion messages.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween._finished = true;
			Destroy(tween);
		}
	}

	/// <summary>The length of the curve that MoveTo follows through these points.</summary>
	public static float PathLength(Vector3[] path)
	{
		int samples = (path.Length - 1) * SamplesPerSegment;
		float length = 0f;
		Vector3 previous = PointOnPath(path, 0f);
		for (int i = 1; i <= samples; i++)
		{
			Vector3 point = PointOnPath(path, (float)i / samples);
			length += Vector3.Distance(previous, point);
			previous = point;
		}
		return length;
	}

	/// <summary>Puts the object at percent (0 to 1) along the curve that MoveTo follows.</summary>
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	/// <summary>Draws nothing: the stand-in engine has no gizmos to show.</summary>
	public static void DrawPath(Vector3[] path, Color color)
	{
	}

	// ---- The tween ----

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._args = args;
		tween._delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		if (args.Contains("easeType"))
		{
			tween._easeType = (EaseType)args["easeType"];
		}
	}

	private void Update()
	{
		if (_finished)
		{
			return;
		}
		if (!_started)
		{
			_delay -= Time.deltaTime;
			if (_delay > 0f)
			{
				return;
			}
			_started = true;
			Begin();
		}
		_elapsed += Time.deltaTime;
		bool done = _elapsed >= _time;
		Apply(done ? 1f : _elapsed / _time);
		if (done)
		{
			Finish();
		}
	}

	// Reads the start values and works out the duration.
	private void Begin()
	{
		switch (_kind)
		{
			case Kind.MoveTo: _from = transform.position; _to = (Vector3)_args["position"]; break;
			case Kind.MoveBy: _from = transform.position; _to = _from + (Vector3)_args["amount"]; break;
			case Kind.ScaleTo: _from = transform.localScale; _to = (Vector3)_args["scale"]; break;
			case Kind.ShakePosition: _from = transform.position; _to = (Vector3)_args["amount"]; break;
			case Kind.ShakeRotation: _from = transform.eulerAngles; _to = (Vector3)_args["amount"]; break;
			case Kind.MovePath: _path = ReadPath(); break;
		}
		if (_args.Contains("time"))
		{
			_time = Convert.ToSingle(_args["time"]);
		}
		else if (_args.Contains("speed"))
		{
			float length = _kind == Kind.MovePath ? PathLength(_path) : Vector3.Distance(_from, _to);
			_time = length / Convert.ToSingle(_args["speed"]);
		}
		else
		{
			_time = 1f;
		}
	}

	// The path's points; with "moveToPath" (the default) it begins where the object stands,
	// otherwise the object is put on its first point.
	private Vector3[] ReadPath()
	{
		List<Vector3> points = new List<Vector3>();
		if (_args["path"] is Transform[] nodes)
		{
			foreach (Transform node in nodes)
			{
				points.Add(node.position);
			}
		}
		else
		{
			points.AddRange((Vector3[])_args["path"]);
		}
		bool moveToPath = !_args.Contains("moveToPath") || (bool)_args["moveToPath"];
		if (!moveToPath)
		{
			transform.position = points[0];
		}
		else if (Vector3.Distance(transform.position, points[0]) > 0.001f)
		{
			points.Insert(0, transform.position);
		}
		return points.ToArray();
	}

	// Sets the object to its state at t (0 to 1) of the tween.
	private void Apply(float t)
	{
		float eased = Ease(_easeType, t);
		switch (_kind)
		{
			case Kind.MoveTo:
			case Kind.MoveBy:
				transform.position = _from + (_to - _from) * eased;
				break;
			case Kind.ScaleTo:
				transform.localScale = _from + (_to - _from) * eased;
				break;
			case Kind.ShakePosition:
				transform.position = _from + ShakeOffset(t);
				break;
			case Kind.ShakeRotation:
				transform.eulerAngles = _from + ShakeOffset(t);
				break;
			case Kind.MovePath:
				Vector3 position = PointOnPath(_path, eased);
				transform.position = position;
				if (_args.Contains("orientToPath") && (bool)_args["orientToPath"])
				{
					Vector3 direction = PointOnPath(_path, eased + 0.01f) - PointOnPath(_path, eased - 0.01f);
					if (direction.sqrMagnitude > 1e-8f)
					{
						transform.LookAt(position + direction);
					}
				}
				break;
		}
	}

	// A random offset within plus or minus the amount on each axis, shrinking to nothing at the end.
	private Vector3 ShakeOffset(float t)
	{
		float left = 1f - t;
		return new Vector3(Random.Range(-1f, 1f) * _to.x, Random.Range(-1f, 1f) * _to.y, Random.Range(-1f, 1f) * _to.z) * left;
	}

	private void Finish()
	{
		_finished = true;
		Destroy(this);
		if (!_args.Contains("oncomplete"))
		{
			return;
		}
		GameObject target = _args.Contains("oncompletetarget") ? (GameObject)_args["oncompletetarget"] : gameObject;
		string message = (string)_args["oncomplete"];
		if (_args.Contains("oncompleteparams"))
		{
			target.SendMessage(message, _args["oncompleteparams"]);
		}
		else
		{
			target.SendMessage(message);
		}
	}

	private static float Ease(EaseType type, float t)
	{
		if (t >= 1f)
		{
			return 1f;
		}
		switch (type)
		{
			case EaseType.easeInOutSine:
				return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case EaseType.easeInBack:
				const float overshoot = 1.70158f;
				return t * t * ((overshoot + 1f) * t - overshoot);
			case EaseType.easeOutElastic:
				const float period = 0.3f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * (2f * Mathf.PI) / period) + 1f;
			default:
				return t;
		}
	}

	// A Catmull-Rom spline through the points, the end points doubled as control points; each
	// segment between two points takes an equal share of percent (0 to 1, clamped).
	private static Vector3 PointOnPath(Vector3[] points, float percent)
	{
		int last = points.Length - 1;
		if (last < 1)
		{
			return points[0];
		}
		float u = Mathf.Clamp01(percent) * last;
		int i = Mathf.Min((int)u, last - 1);
		float t = u - i;
		Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, last)];
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
			+ (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
	}
}
