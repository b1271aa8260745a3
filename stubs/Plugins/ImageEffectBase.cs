// Replacement for Standard Assets' ImageEffectBase, written from this project's calls: makes the effect's material from its shader on first use and drops it on disable.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	private Material _material;

	protected Material material
	{
		get
		{
			if (_material == null)
			{
				_material = new Material(shader);
				_material.hideFlags = HideFlags.HideAndDontSave;
			}
			return _material;
		}
	}

	protected virtual void OnDisable()
	{
		if (_material)
		{
			DestroyImmediate(_material);
		}
	}
}
