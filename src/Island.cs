/// <summary>
/// Holds one static, shared Unlocked flag that starts out true.
/// </summary>
public class Island {
	public static bool Unlocked = true;
}
