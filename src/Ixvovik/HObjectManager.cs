using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// Finds the objects of a networked match by net id, and a pawn's net id by its object id.
	/// </summary>
	public static class HObjectManager
	{
		private static Dictionary<int, HObject> _objsByNetID = new Dictionary<int, HObject>();
		private static Dictionary<int, int> _netIDsByObjID = new Dictionary<int, int>();

		public static void Register(HObject obj)
		{
			_objsByNetID[obj.NetID] = obj;
			_netIDsByObjID[obj.GetInstanceID()] = obj.NetID;
		}

		public static HObject GetObjByNetID(int netID)
		{
			HObject obj;
			_objsByNetID.TryGetValue(netID, out obj);
			return obj;
		}

		/// <summary>
		/// The net id of the object whose ObjID is objID, -1 for an object never registered.
		/// </summary>
		public static int GetNetID(int objID)
		{
			int netID;
			return _netIDsByObjID.TryGetValue(objID, out netID) ? netID : -1;
		}

		public static void ClearAllDic()
		{
			_objsByNetID.Clear();
			_netIDsByObjID.Clear();
		}
	}
}
