/// <summary>
/// Kinds of red-dot hints.
/// </summary>
public enum HintType
{
    CanEquip,
    Activity,
    FinishMission
}

/// <summary>
/// Called when a hint of the listened type is notified.
/// </summary>
public delegate void OnReceiveHint(GameHint hint);
