/*
 * Plist format choice: Auto, the zero default, or Binary or Xml.
 */
using System.Xml;
using System.Xml.Serialization;

namespace PlistCS {
	public enum plistType {
		Auto,
		Binary,
		Xml
	}
}
