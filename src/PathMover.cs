/*
 * Adds nothing to Mover beyond an empty constructor.
 */
using UnityEngine;

public class PathMover : Mover
{
	public PathMover ()
	{
	}

}
