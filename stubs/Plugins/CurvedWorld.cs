// A stand-in for the Curved World shader plugin (namespace VacuumShaders.CurvedWorld), which bends the road
// and the scenery away from a pivot. It renders nothing: it holds the bend and the pivot the game gives it.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
	public static class CurvedWorldBend
	{
		/// <summary>
		/// The bend applied to the world: x to the right or left, y up or down; zero is a straight, flat road.
		/// </summary>
		public static Vector3 Amount;

		/// <summary>
		/// The transform the world bends away from.
		/// </summary>
		public static Transform Pivot;
	}
}
