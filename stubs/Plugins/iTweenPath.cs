// Replacement for iTween's iTweenPath, written from this project's calls: holds a path's nodes as world points.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
