// Stand-in for NGUI (widgets and tools): labels, sprites, inputs, buttons and grids hold their state;
// a button's click list is wired by the host, as a scene's inspector would. Nothing is drawn. Not NGUI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A handler as a scene stores it: the target script, its method and the arguments.</summary>
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public object[] parameters;
	public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters)
	{
		this.target = target; this.methodName = methodName; this.parameters = parameters;
	}
	public void Execute() { if (target) Engine.Call(target, methodName, parameters); }
}

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public string value = "";
	public InputType inputType;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>A tap: a disabled button ignores it.</summary>
	public bool Click()
	{
		if (!isEnabled || !gameObject.activeInHierarchy) return false;
		foreach (var d in onClick.ToList()) d.Execute();
		return true;
	}
}

public class UIGrid : MonoBehaviour
{
	public List<Transform> GetChildList() => transform.Cast<Transform>().ToList();
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = UnityEngine.Object.Instantiate(prefab, parent.transform);
		go.layer = parent.layer;
		return go;
	}
}
