/// <summary>
/// Google Play Games leaderboard and achievement identifiers kept as string constants: two
/// leaderboards, moves and timed, and five achievements.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_moves = "LEADERBOARD_MOVES_ID";
    public const string achievement_palm_leaf = "ACHIEVEMENT_PALM_LEAF_ID";
    public const string leaderboard_timed = "LEADERBOARD_TIMED_ID";
    public const string achievement_stone = "ACHIEVEMENT_STONE_ID";
    public const string achievement_papyrus = "ACHIEVEMENT_PAPYRUS_ID";
    public const string achievement_clay = "ACHIEVEMENT_CLAY_ID";
    public const string achievement_sand = "ACHIEVEMENT_SAND_ID";
}
