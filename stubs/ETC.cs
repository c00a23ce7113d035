// Stand-in for Easy Touch Controls: on-screen buttons fire their events when the host taps them, and
// the touch pad's axes take the values the host sets. Not the real asset.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ETCAxis
{
	public bool invertedAxis;
	float raw;
	/// <summary>The value set from outside, turned over when the axis is inverted.</summary>
	public float axisValue { get => invertedAxis ? -raw : raw; set => raw = value; }
}

public class ETCButton : MonoBehaviour
{
	public bool activated = true;
	public UnityEvent onDown = new UnityEvent(), onPressed = new UnityEvent(), onUp = new UnityEvent();
	internal int upFrame = -1;

	bool Usable => activated && gameObject.activeInHierarchy;
	/// <summary>A tap in three frames: down, pressed, up; each returns false when the button is off.</summary>
	public bool Down() { if (Usable) onDown.Invoke(); return Usable; }
	public bool Pressed() { if (Usable) onPressed.Invoke(); return Usable; }
	public bool Up() { if (Usable) { upFrame = Time.frameCount + 1; onUp.Invoke(); } return Usable; }
}

public class ETCTouchPad : MonoBehaviour
{
	public ETCAxis axisX = new ETCAxis(), axisY = new ETCAxis();
}

public static class ETCInput
{
	public static bool GetButtonUp(string buttonName) =>
		Engine.FindAll(typeof(ETCButton)).Cast<ETCButton>().Any(b => b.name == buttonName && b.upFrame == Time.frameCount);
}
