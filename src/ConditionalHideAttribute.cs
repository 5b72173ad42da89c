using UnityEngine;

/// <summary>
/// Inspector hint: the field shows only while the named bool field of the same script is on.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ConditionalHideAttribute : PropertyAttribute
{
	public string ConditionalSourceField;
	public bool HideInInspector;

	public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
	{
		ConditionalSourceField = conditionalSourceField;
		HideInInspector = hideInInspector;
	}
}
