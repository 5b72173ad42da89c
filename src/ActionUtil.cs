/*
 * Execute binds the serialized target and method name into an Action<T1, T2> on first use and
 * invokes it, unless InitWithAction has already supplied a delegate. ActionAttribute defaults its
 * return type to void and its parameter types to an empty array. TapBarAction fixes the parameters
 * to int and Button.
 */
using System;
using UnityEngine;
using System.Reflection;

[Serializable]
public class ActionUtil<T1, T2> 
{
	public MonoBehaviour target;
	public string method;

	public int index;
	public string[] candidates = new string[0];

	private Action<T1, T2> _action = null;

	public void Execute(T1 t1, T2 t2)
	{
        if (_action == null && target != null)
        {
            // The bind happens only once. GetMethod looks up a public method by name, and the
            // final true makes a failed bind throw.
            _action = Delegate.CreateDelegate(typeof(Action<T1, T2>), target, target.GetType().GetMethod(method), true) as Action<T1, T2>;
        }

		if (_action != null)
            _action.Invoke(t1, t2);
	}

    public void InitWithAction(Action<T1, T2> action)
    {
        _action = action;
    }
}

public class ActionAttribute : PropertyAttribute
{
    public Type returnType = null;
    public Type[] paramTypes = null;
    public Delegate method = null;
    public ActionAttribute(Type returnType = null, params Type[] paramTypes)
    {
        this.returnType = returnType != null ? returnType : typeof(void);
        this.paramTypes = paramTypes != null ? paramTypes : new Type[] { };
    }
}

[Serializable]
public class TapBarAction : ActionUtil<int, UnityEngine.UI.Button>
{

}
