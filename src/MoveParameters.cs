/*
 * Bundles one movement step's input, movement vector, special rotation and level index; as a
 * struct it is copied when assigned or passed.
 */
using UnityEngine;

public struct MoveParameters
{
	public Vector2 playerInput;
	public Vector3 movementVector;
	public Vector3 specialRotation;
	public int currentLevel;
	
	public MoveParameters(Vector2 playerInput, Vector3 movementVector, Vector3 specialRotation, int currentLevel)
	{
		this.playerInput=playerInput;
		this.movementVector=movementVector;
		this.specialRotation=specialRotation;
		this.currentLevel=currentLevel;
	}
}
