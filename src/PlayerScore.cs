/// <summary>
/// The score of the campaign's kills.
/// </summary>
public class PlayerScore {
	public static float Score = 0;

	public static void AddScore (float score) {
		Score += score;
	}
}
