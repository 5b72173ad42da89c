/*
 * Empty abstract base class in the hub's namespace.
 */
using UnityEngine;

namespace dralavia
{
	public abstract class Model
	{

	}
}
