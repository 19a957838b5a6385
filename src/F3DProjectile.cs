using UnityEngine;

/// <summary>
/// A bullet or rocket: flies forward at velocity units per second, damages the first opposing
/// HealthManager its path crosses on layer 11, then despawns; also despawns after mLifeTime.
/// </summary>
public class F3DProjectile : MonoBehaviour
{
    public float velocity = 300f;
    public float mDamage;
    public BulletBelong mBulletBelong;
    public F3DFXType fxType;
    public float mLifeTime = 5f;

    private float mAge;
    private bool bDone;

    void Update()
    {
        if (bDone)
        {
            return;
        }
        float step = velocity * Time.deltaTime;
        RaycastHit hit;
        if (step > 0 && Physics.Raycast(transform.position, transform.forward, out hit, step, 1 << 11))
        {
            HealthManager target = hit.transform.GetComponent<HealthManager>();
            // A target of the same side is passed through.
            if (target != null && target.IsHitBy(mBulletBelong))
            {
                transform.position = hit.point;
                target.BeAttacked(mDamage, mBulletBelong);
                End();
                return;
            }
        }
        transform.position += transform.forward * step;

        mAge += Time.deltaTime;
        if (mAge >= mLifeTime)
        {
            End();
        }
    }

    private void End()
    {
        bDone = true;
        F3DPool.instance.Despawn(transform);
    }
}
