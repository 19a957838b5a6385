using UnityEngine;

/// <summary>
/// A beam along this object's forward ray (layer 11, up to mMaxLength). It damages the first
/// opposing HealthManager on the ray at most once per mCoolingTime.
/// </summary>
public class F3DBeam : MonoBehaviour
{
    public BulletBelong mBulletBelong;
    public float mDamage;
    public F3DFXType fxType;
    public float mCoolingTime = 0.2f;
    public float mMaxLength = 800f;

    private float mLastHitTime = float.NegativeInfinity;

    // Protected so the engine also finds it on F3DLightning and F3DFlameThrower.
    protected void Update()
    {
        RaycastHit hit;
        if (!Physics.Raycast(transform.position, transform.forward, out hit, mMaxLength, 1 << 11))
        {
            return;
        }
        HealthManager target = hit.transform.GetComponent<HealthManager>();
        if (target != null && target.IsHitBy(mBulletBelong) && Time.time - mLastHitTime >= mCoolingTime)
        {
            mLastHitTime = Time.time;
            target.BeAttacked(mDamage, mBulletBelong);
        }
    }
}
