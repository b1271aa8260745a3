// Replacement for MegaFiers' MegaBend, written from this project's calls: keeps the bend's angle and direction (no mesh is bent).
using UnityEngine;

public class MegaBend : MonoBehaviour
{
	public float angle;
	public float dir;
}
