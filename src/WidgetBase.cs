using UnityEngine;

/// <summary>
/// Base class for widgets.
/// </summary>
public class WidgetBase : MonoBehaviour
{
	/// <summary>
	/// Set by Init; subclasses may use it to mark that their content needs redrawing.
	/// </summary>
	protected bool _isDirty;

	public virtual void Init(params object[] options)
	{
		_isDirty = true;
	}

    public virtual void Refresh(params object[] options)
    {

    }
}
