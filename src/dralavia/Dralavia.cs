/*
 * A lazily created singleton hub that connects controllers and providers. Controllers subscribe
 * callbacks by data name, and Pub calls every one of them. Request passes a dotted name to the
 * provider registered under its shortest matching prefix. Its optional callback is queued so that
 * the next Pub of that exact name calls it once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace dralavia
{
	public class Dralavia
	{
		/// <summary>
		/// Persistent callbacks for each data name; a callback added twice is called twice per Pub.
		/// </summary>
		private Dictionary<string, List<DataEventCallback>> _subscriptions = new Dictionary<string, List<DataEventCallback>>();
		/// <summary>
		/// One-shot callbacks queued by Request, keyed by the full request name and emptied by the
		/// next Pub of that name.
		/// </summary>
		private Dictionary<string, List<DataEventCallback>> _tmpSubscriptions = new Dictionary<string, List<DataEventCallback>>();
		private Dictionary<string, Provider> _providers = new Dictionary<string, Provider>();

		static Dralavia _instance;

		public static Dralavia Instance{
			get{ 
				if ( _instance == null ) {
					_instance = new Dralavia ();
				}
				return _instance;
			}
		}

		private Dralavia()
		{
		}

		// ==================== controller APIs =============

		public void Sub(string name, DataEventCallback cb){
			List<DataEventCallback> cbs = null;
			if( !_subscriptions.TryGetValue( name, out cbs ) ) {
				cbs = new List<DataEventCallback>();
				_subscriptions[name] = cbs;
			}

			cbs.Add( cb );

			Debug.Log("Subscribe data type:" + name);
		}
		public void UnSub(string name, DataEventCallback cb){
			List<DataEventCallback> cbs = null;
			if (_subscriptions.TryGetValue (name, out cbs)) {
				// Removes only the first matching entry, so a callback subscribed twice stays
				// subscribed once; the list itself is kept even when empty.
				cbs.Remove (cb);

				Debug.Log ("Unsubscribe data type:" + name);
			}
		}

		public void Pub(string name, Dictionary<string, object> param, object data){
			Debug.Log ("Pub data event:" + name);

			List<DataEventCallback> cbs = null;
			if (_subscriptions.TryGetValue (name, out cbs)) {

				foreach (DataEventCallback cb in cbs) {
					cb.Invoke (name, param, data);
				}
			}

			if (_tmpSubscriptions.TryGetValue (name, out cbs)) {
				// Each callback is removed only after it has run, in queue order, so the list is
				// empty when the loop ends.
				while( cbs.Count > 0 ) {
					DataEventCallback cb = cbs[0];
					cb.Invoke (name, param, data);
					cbs.RemoveAt(0);
				}
			}
		}

		public void Request(string request, Dictionary<string, object> param, DataEventCallback cb = null){
			if (!notifyProvider (request, param, cb)) {
				Debug.LogError ("Cannot find provider for:" + request);
			}
		}

		// ==================== provider APIs =============
		private bool notifyProvider(string request, Dictionary<string, object> param, DataEventCallback cb = null){
			string[] tree = request.Split (new char[]{ '.' });
			// Prefixes are tried from shortest to longest, and the first registered one wins; for
			// "ui.menu.open" with "ui" registered, the provider receives "menu.open", or "" if the
			// whole name matched.
			for (int i = 0; i < tree.Length; i++) {
				string[] p_tree = new string[i+1];
				System.Array.Copy (tree, 0, p_tree, 0, i+1);

				Provider provider = null;
				if (_providers.TryGetValue (string.Join(".",p_tree), out provider)) {

					string[] sub_tree = new string[tree.Length - p_tree.Length];
					System.Array.Copy(tree, i + 1, sub_tree, 0, sub_tree.Length);

					// The callback is queued before the provider runs, so a Pub of this name made
					// during HandleRequest already reaches it.
					if (cb != null) {
						List<DataEventCallback> cbs = null;
						if (!_tmpSubscriptions.TryGetValue (request, out cbs)) {
							cbs = new List<DataEventCallback> ();
							_tmpSubscriptions [request] = cbs;
						}

						cbs.Add (cb);
					}

					provider.HandleRequest (string.Join(".",sub_tree), param);

					Debug.Log ("Sent request '" + request + "'to provider:" + string.Join(".",p_tree));

					return true;
				}
			}

			return false;
		}

		public void RegisterProvider(string type, Provider provider){
			// The first registration for a type is kept; later ones are logged and ignored.
			if (_providers.ContainsKey (type)) {
				Debug.LogError ("Provider " + type + " is already registered!");
				return;	
			}
			Debug.Log ("Register provider:" + type);
			_providers [type] = provider;
		}

		public static object GetRequestParam(Dictionary<string, object> param, string key, object def= null){
			// Returns def when param is null or lacks the key; a stored null value is returned as
			// null.
			if (param == null || !param.ContainsKey (key))
				return def;
			return param [key];
		}
	}
}
