// Replacement for MegaFiers' MegaStretch, written from this project's calls: keeps the stretch amount (no mesh is stretched).
using UnityEngine;

public class MegaStretch : MonoBehaviour
{
	public float amount;
}
