/*
 * Base component that registers itself with the hub under getTypeName when it starts. It turns
 * each forwarded request into a call to a public OnRequest method named by the request's dotted
 * segments, and it publishes results under its type name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace dralavia
{
	public abstract class Provider : MonoBehaviour
	{
		protected abstract string getTypeName ();

		private void Start ()
		{
			Dralavia.Instance.RegisterProvider (getTypeName (), this);
		}

		public void HandleRequest (string request, Dictionary<string,object> param)
		{
			string name = "OnRequest";
			string[] ns = request.Split (new char[]{ '.' });
			foreach (string n in ns) {
				// Empty segments are skipped, so the empty request sent when a full name matches
				// calls plain "OnRequest".
				if (n.Length == 0)
					continue;
				name += (char.ToUpper (n [0]) + n.Substring (1));
			}

			MethodInfo method = this.GetType ().GetMethod (name);
			if (method != null) {
				method.Invoke (this, new object[]{ request, param });
			} else {
				Debug.LogWarning ("Cannot find method for provider:" + name);
			}
		}

		protected void Pub (string name, Dictionary<string, object> param, object data)
		{
			string type = getTypeName ();
			// An empty name publishes under the bare type name; otherwise the name is appended
			// after a dot.
			if (name != string.Empty) {
				type += ("." + name);
			}

			Dralavia.Instance.Pub (type, param, data);
		}
	}
}
