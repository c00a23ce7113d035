/// <summary>
/// Multiplies each match's rewards; nothing raises it yet.
/// </summary>
public class PlayerLevel {
	public static int MultiplyFactor = 1;
}
