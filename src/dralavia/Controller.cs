/*
 * Base component that subscribes to each data name returned by getDataTypes when it starts and
 * unsubscribes when it is destroyed. Each event it receives is routed by reflection to a public
 * method on the subclass that is named after the dotted data name.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

namespace dralavia
{
	public abstract class Controller : MonoBehaviour
	{
		protected virtual string[] getDataTypes(){
			return new string[]{};
		}	

		protected void OnDataEvent(string name, Dictionary<string, object> param, object data){
			string[] ns = name.Split (new char[]{ '.' });
			string method = "OnData";
			foreach (string n in ns) {
				// Each segment must be non-empty because its first character is read; for example,
				// "player.hp" becomes "OnDataPlayerHp".
				method += (char.ToUpper(n[0]) + n.Substring( 1 ));
			}

			MethodInfo m = this.GetType ().GetMethod (method);
			if (m != null) {
				m.Invoke (this, new object[]{ name, param, data });
			} else {
				Debug.LogWarning("Cannot find method for controller:" + method);
			}
		}

		protected virtual void Start(){
			DoSub ();
		}

		protected void DoSub(){
			string[] types = getDataTypes ();
			foreach (string t in types) {
				Dralavia.Instance.Sub (t, OnDataEvent);
			}
		}

		protected void DoUnSub(){
			string[] types = getDataTypes ();
			foreach (string t in types) {
				Dralavia.Instance.UnSub (t, OnDataEvent);
			}
		}

		void OnDestroy(){
			DoUnSub ();
		}
	}
}
