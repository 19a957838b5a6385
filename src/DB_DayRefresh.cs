/// <summary>
/// Plain data record of public auto-properties, extending PlaneAIParameter, with no behaviour or
/// validation; numeric values stay zero and RefreshRule stays null until a caller assigns them.
/// </summary>
public class DB_DayRefresh : PlaneAIParameter
{
    public DB_DayRefresh()
    {
    }
    public int Id { get; set; }
    public int Day { get; set; }
    public int PlaneNum { get; set; }
    public float PaoSpeed { get; set; }
    public int PaoNum { get; set; }
    public float Reload { get; set; }
    public float RefreshTime { get; set; }
    public int RefreshNum { get; set; }
    public int RefreshCount { get; set; }
    /// <summary>
    /// Kept as raw text; nothing here parses or checks it, so its format is set by whatever code
    /// reads it.
    /// </summary>
    public string RefreshRule { get; set; }
    public float HealthAddition { get; set; }
    public float AttackAddition { get; set; }
    public int BulletNum { get; set; }//子弹个数
    public float BulletRate { get; set; }//子弹频率
    public float WeaponsCoolingTotalTime { get; set; }//武器冷却时间

    public float mAttactDuration { get; set; }//发起进攻持续时间
    public float mFreezeDirectionTotalTime { get; set; }//冻结方向时间
    public float mTrackLockDirectionInterval { get; set; }//追踪时方向锁定间隔
    public float mTrackLockDirectionTotalTime { get; set; }//追踪时方向锁定时间
}
