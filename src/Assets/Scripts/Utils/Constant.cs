/// <summary>
/// Groups string constants used as identifiers: fifteen achievement IDs, then thirty-eight
/// leaderboard IDs. The leaderboards are one for each level from 1 through 37, plus one for total
/// points. All members are compile-time constants on a static class, so callers refer to them by
/// name and their order in the file has no effect.
/// </summary>
public static class Constant
{
    //-----------------
    //Achievement Ids
    //-----------------
    public const string achievement_terminator = "ACHIEVEMENT_ID_TERMINATOR";
    /// <summary>
    /// Achievement values follow one pattern: ACHIEVEMENT_ID_ followed by the part of the name
    /// after achievement_, in upper case.
    /// </summary>
    public const string achievement_efficiency = "ACHIEVEMENT_ID_EFFICIENCY";
    public const string achievement_a_good_start = "ACHIEVEMENT_ID_A_GOOD_START";
    public const string achievement_engineer = "ACHIEVEMENT_ID_ENGINEER";
    public const string achievement_elite = "ACHIEVEMENT_ID_ELITE";
    public const string achievement_destroyer = "ACHIEVEMENT_ID_DESTROYER";
    public const string achievement_gladiator = "ACHIEVEMENT_ID_GLADIATOR";
    public const string achievement_atom = "ACHIEVEMENT_ID_ATOM";
    public const string achievement_fighter = "ACHIEVEMENT_ID_FIGHTER";
    public const string achievement_invincible = "ACHIEVEMENT_ID_INVINCIBLE";
    public const string achievement_maximum = "ACHIEVEMENT_ID_MAXIMUM";
    public const string achievement_champion = "ACHIEVEMENT_ID_CHAMPION";
    public const string achievement_master = "ACHIEVEMENT_ID_MASTER";
    public const string achievement_mechanic = "ACHIEVEMENT_ID_MECHANIC";
    public const string achievement_genius = "ACHIEVEMENT_ID_GENIUS";
    //-----------------
    //Leaderboard Ids
    //-----------------
    public const string leaderboard_level_9 = "LEADERBOARD_ID_LEVEL_9";
    /// <summary>
    /// The level boards are listed out of numeric order, with levels 1 through 8 at the end. Check
    /// the whole block before adding a level, since a gap or a repeated ID string would be easy to
    /// miss here.
    /// </summary>
    public const string leaderboard_level_30 = "LEADERBOARD_ID_LEVEL_30";
    public const string leaderboard_level_14 = "LEADERBOARD_ID_LEVEL_14";
    public const string leaderboard_level_32 = "LEADERBOARD_ID_LEVEL_32";
    public const string leaderboard_level_34 = "LEADERBOARD_ID_LEVEL_34";
    public const string leaderboard_level_35 = "LEADERBOARD_ID_LEVEL_35";
    public const string leaderboard_level_36 = "LEADERBOARD_ID_LEVEL_36";
    public const string leaderboard_level_37 = "LEADERBOARD_ID_LEVEL_37";
    public const string leaderboard_level_18 = "LEADERBOARD_ID_LEVEL_18";
    public const string leaderboard_level_10 = "LEADERBOARD_ID_LEVEL_10";
    public const string leaderboard_level_11 = "LEADERBOARD_ID_LEVEL_11";
    public const string leaderboard_level_12 = "LEADERBOARD_ID_LEVEL_12";
    public const string leaderboard_level_13 = "LEADERBOARD_ID_LEVEL_13";
    public const string leaderboard_level_15 = "LEADERBOARD_ID_LEVEL_15";
    public const string leaderboard_level_16 = "LEADERBOARD_ID_LEVEL_16";
    public const string leaderboard_level_17 = "LEADERBOARD_ID_LEVEL_17";
    public const string leaderboard_level_19 = "LEADERBOARD_ID_LEVEL_19";
    public const string leaderboard_level_27 = "LEADERBOARD_ID_LEVEL_27";
    public const string leaderboard_level_31 = "LEADERBOARD_ID_LEVEL_31";
    public const string leaderboard_level_29 = "LEADERBOARD_ID_LEVEL_29";
    public const string leaderboard_level_20 = "LEADERBOARD_ID_LEVEL_20";
    public const string leaderboard_level_21 = "LEADERBOARD_ID_LEVEL_21";
    public const string leaderboard_level_22 = "LEADERBOARD_ID_LEVEL_22";
    public const string leaderboard_level_23 = "LEADERBOARD_ID_LEVEL_23";
    public const string leaderboard_level_24 = "LEADERBOARD_ID_LEVEL_24";
    public const string leaderboard_level_25 = "LEADERBOARD_ID_LEVEL_25";
    public const string leaderboard_level_26 = "LEADERBOARD_ID_LEVEL_26";
    public const string leaderboard_level_28 = "LEADERBOARD_ID_LEVEL_28";
    public const string leaderboard_level_33 = "LEADERBOARD_ID_LEVEL_33";
    /// <summary>
    /// The total-points board is mixed in among the level boards; it is the only leaderboard here
    /// that is not tied to a level.
    /// </summary>
    public const string leaderboard_total_points = "LEADERBOARD_ID_TOTAL_POINTS";
    /// <summary>
    /// Each leaderboard value is LEADERBOARD_ID_ followed by the part of the name after
    /// leaderboard_, in upper case, so names and values can be checked against each other when
    /// editing.
    /// </summary>
    public const string leaderboard_level_1 = "LEADERBOARD_ID_LEVEL_1";
    public const string leaderboard_level_2 = "LEADERBOARD_ID_LEVEL_2";
    public const string leaderboard_level_3 = "LEADERBOARD_ID_LEVEL_3";
    public const string leaderboard_level_4 = "LEADERBOARD_ID_LEVEL_4";
    public const string leaderboard_level_5 = "LEADERBOARD_ID_LEVEL_5";
    public const string leaderboard_level_6 = "LEADERBOARD_ID_LEVEL_6";
    public const string leaderboard_level_7 = "LEADERBOARD_ID_LEVEL_7";
    public const string leaderboard_level_8 = "LEADERBOARD_ID_LEVEL_8";
}
