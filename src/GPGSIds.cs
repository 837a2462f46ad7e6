/// <summary>
/// Constants for all the IDs and keys used for the Google Play Games services.
/// </summary>
public static class GPGSIds {
	/// <summary>
	/// The leaderboard ID used with Google Play Games Services.
	/// </summary>
	public const string leaderboard_infinity_glove_shot_simulator = "LEADERBOARD_ID_PLACEHOLDER";
}
