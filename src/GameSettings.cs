/// <summary>
/// Settings that GameAudio and the cameras read every frame. Sound true mutes.
/// </summary>
public class GameSettings {
	public static float GameVolume = 1f;
	public static bool Sound = false;
	public static float Sensitivity = 1f;
	public static bool InvertAxis = false;
}
