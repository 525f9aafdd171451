/*
 * Defines the eight compass directions plus INV, which marks no valid direction, and offers pure
 * helpers that combine, invert or classify them on a grid. The leftOf and opposite tables are
 * indexed by the enum's integer value, so their entries must follow the declaration order NW
 * through INV. GetNeighbourDirection reads grid coordinates from tile object names and maps the
 * offset through Atlas.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum Direction {
	NW, N, NE,
	W, E,
	SW, S, SE,
	INV
}


public static class Directions {

	/// <summary>
	/// Only the cardinal directions have entries: leftOf[N] is W, leftOf[W] is S, leftOf[S] is E
	/// and leftOf[E] is N. Diagonals and INV map to INV.
	/// </summary>
	public static Direction[] leftOf = { Direction.INV, Direction.W, Direction.INV, Direction.S, Direction.N, Direction.INV, Direction.E, Direction.INV, Direction.INV };
	public static Dictionary<Direction, float> DirectionToDegrees;

	/// <summary>
	/// opposite[INV] is INV, so every enum value, INV included, is a valid index.
	/// </summary>
	public static Direction[] opposite = { Direction.SE, Direction.S, Direction.SW,
		Direction.E, Direction.W,
		Direction.NE, Direction.N, Direction.NW,
		Direction.INV };


	/// <summary>
	/// Atlas[x+1, y+1] gives the direction of an offset (x, y) where each part is in -1..1. The
	/// centre cell is INV.
	/// </summary>
	public static Direction[,] Atlas = new [,] {
		{ Direction.NW, Direction.N, Direction.NE },
		{ Direction.W, Direction.INV, Direction.E },
		{ Direction.SW, Direction.S, Direction.SE }
	};

	static Directions () {
		DirectionToDegrees = new Dictionary<Direction, float>();
		DirectionToDegrees.Add (Direction.W, 90);
		DirectionToDegrees.Add (Direction.E, 270);
		DirectionToDegrees.Add (Direction.S, 180);
		DirectionToDegrees.Add (Direction.N, 0);
		// Each diagonal reuses a cardinal angle: SE gets 0, SW 270, NE 90 and NW 180.
		DirectionToDegrees.Add (Direction.SE, 0);
		DirectionToDegrees.Add (Direction.SW, 270);
		DirectionToDegrees.Add (Direction.NE, 90);
		DirectionToDegrees.Add (Direction.NW, 180);
	}

	/// <summary>
	/// Returns the cardinal direction two diagonals share, in either order; for example NE and SE
	/// give E. Any other pair gives INV, including two equal diagonals or two opposite ones.
	/// </summary>
	public static Direction CommonDirection(Direction direction1, Direction direction2){
		if (direction1 == Direction.SE && direction2 == Direction.NE || direction1 == Direction.NE && direction2 == Direction.SE) {
			return Direction.E;
		} else if (direction1 == Direction.SW && direction2 == Direction.NW || direction1 == Direction.NW && direction2 == Direction.SW) {
			return Direction.W;
		} else if (direction1 == Direction.SW && direction2 == Direction.SE || direction1 == Direction.SE && direction2 == Direction.SW) {
			return Direction.S;
		} else if (direction1 == Direction.NE && direction2 == Direction.NW || direction1 == Direction.NW && direction2 == Direction.NE) {
			return Direction.N;
		} else {
			return Direction.INV;
		}
	}

	/// <summary>
	/// Finds which of three directions lies between the other two by looking for an opposite pair.
	/// For example, W, E, N gives N, because W and E are opposite. The pairs are checked as (1,2),
	/// then (2,3), then (3,1); if none is opposite the result is INV.
	/// </summary>
	public static Direction GetMiddleDirection(Direction direction1, Direction direction2, Direction direction3) {
		if (opposite[(int)direction1] == direction2) {
			return direction3;
		} else if (opposite[(int)direction2] == direction3) {
			return direction1;
		} else if (opposite[(int)direction3] == direction1) {
			return direction2;
		} else
			return Direction.INV;
	}
	
	/// <summary>
	/// Returns whichever argument is left of the other. For example, (N, W) gives W because
	/// leftOf[N] is W. Diagonals never match, since their leftOf entry is INV.
	/// </summary>
	public static Direction LeftDirection(Direction direction1, Direction direction2) {
		if (leftOf[(int)direction1].Equals(direction2)) {
			return direction2;
		} else if (leftOf[(int)direction2].Equals(direction1)) {
			return direction1;
		} else
			return Direction.INV;
	}

	/// <summary>
	/// Joins two perpendicular cardinal directions into their diagonal, in either order; for
	/// example E and N give NE. Any other pair gives INV.
	/// </summary>
	public static Direction DirectionsTriangle(Direction direction1, Direction direction2) {
		if (direction1 == Direction.E && direction2 == Direction.N || direction1 == Direction.N && direction2 == Direction.E) {
			return Direction.NE;
		} else if (direction1 == Direction.W && direction2 == Direction.N || direction1 == Direction.N && direction2 == Direction.W) {
			return Direction.NW;
		} else if (direction1 == Direction.W && direction2 == Direction.S || direction1 == Direction.S && direction2 == Direction.W) {
			return Direction.SW;
		} else if (direction1 == Direction.E && direction2 == Direction.S || direction1 == Direction.S && direction2 == Direction.E) {
			return Direction.SE;
		} else
			return Direction.INV;
	}

	public static bool DirectionsAreOpposite(Direction direction1, Direction direction2) {
		return direction2 == Directions.opposite [(int)direction1];
	}

	/// <summary>
	/// Each tile's name must be an integer string for its second coordinate, and its parent's name
	/// one for its first; otherwise int.Parse throws. The tiles must also be adjacent, since Atlas
	/// covers only offsets -1..1. Example: tile 3 under parent 5 and neighbour 4 under parent 6
	/// give offset (1,1), so the result is Atlas[2,2], which is SE.
	/// </summary>
	public static Direction GetNeighbourDirection(Tile initiator, Tile neighbour)
	{
		Vector2 initiatorPos = new Vector2 (
			                           int.Parse (initiator.transform.parent.name),
			                           int.Parse (initiator.name));
		Vector2 neighbourPos = new Vector2 (
			                           int.Parse (neighbour.transform.parent.name),
			                           int.Parse (neighbour.name));

		Vector2 relativePos = neighbourPos - initiatorPos;
		if (relativePos  == Vector2.zero) {
			// After logging, a tile compared with itself still returns Atlas[1,1], which is INV.
			Debug.LogError ("A tile sees itself as a neighbour");
		}
		int x = Mathf.FloorToInt (relativePos.x);
		int y = Mathf.FloorToInt (relativePos.y);
		return Directions.Atlas [ x + 1, y + 1];
	}

}
