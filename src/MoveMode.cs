/// <summary>
/// How a puppet moves: walking along the ground, or hopping from spot to spot.
/// </summary>
public enum MoveMode
{
	CONTINUOUS,
	DISCRETE
}
