using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Finds the parts of a widget by name: the objects listed on it, else the child of that name
/// anywhere below (its Text when it has one, else the child itself).
/// </summary>
public class UIListUtil : MonoBehaviour
{
	public Object[] objs;

	public Object GetObjWithString(string name)
	{
		if (objs != null)
		{
			foreach (Object o in objs)
			{
				if (o != null && o.name == name)
				{
					return o;
				}
			}
		}
		Transform t = FindDeep(transform, name);
		if (t == null)
		{
			return null;
		}
		Text text = t.GetComponent<Text>();
		return text != null ? (Object)text : t.gameObject;
	}

	private static Transform FindDeep(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindDeep(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
