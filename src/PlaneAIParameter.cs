/// <summary>
/// The attack and tracking timings an enemy plane's AI reads, in seconds; a DB_DayRefresh row holds them.
/// </summary>
public interface PlaneAIParameter
{
    float WeaponsCoolingTotalTime { get; }
    float mAttactDuration { get; }
    float mFreezeDirectionTotalTime { get; }
    float mTrackLockDirectionInterval { get; }
    float mTrackLockDirectionTotalTime { get; }
}
