/*
 * Declares an empty NetworkDefine class in the Ixvovik namespace.
 */
using UnityEngine;

namespace Ixvovik
{
	public class NetworkDefine {
	
	}
}
