/// <summary>
/// Ids of the frames UIManager creates.
/// </summary>
enum FrameID
{
    LOGIN_FRAME,
    HALL_FRAME,
    MSG_FRAME,
    SLOADING_FRAME,
    CONNECTING_FRAME,
    ARENA_RANK_FRAME,
    ARENA_PLAYERINFO_FRAME,
    ARENA_REPORT_FRAME,
    ARENA_TOPUP,
    AWARD_HINT_FRAME,
    EXPEDITON_EXPLAIN_FRAME,
    TASK_FRAME,
    TEAM_FRAME
}
