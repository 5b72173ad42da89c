/*
 * Declares a MonoBehaviour in the Ixvovik namespace that has no members.
 */
using UnityEngine;

namespace Ixvovik
{
	public class NetworkLogic : MonoBehaviour {
	
	    
	}
}
