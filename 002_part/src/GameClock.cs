using System;
using UnityEngine;

/// <summary>
/// The game's clock: the UTC time when it was made, moved on by game time.
/// </summary>
class GameClock
{
    private long _startUTCMillis = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - (long)(Time.time * 1000);

    public long LocalUTCMillis
    {
        get { return _startUTCMillis + (long)(Time.time * 1000); }
    }

    public DateTime LocalTime
    {
        get { return DateTimeOffset.FromUnixTimeMilliseconds(LocalUTCMillis).LocalDateTime; }
    }
}
