using UnityEngine;

/// <summary>
/// The homing part of the player's missile (child "bullet_rocket" with a trigger collider). It
/// turns the missile root, whose F3DProjectile moves it, toward the nearest enemy that can be
/// locked by missile.
/// </summary>
public class MoverMissile : MonoBehaviour
{
    public float mDamage;
    // Share of the remaining turn made per second.
    public float mTurnRate = 5f;

    private bool bBoom;

    void OnSpawned()
    {
        F3DProjectile projectile = transform.root.GetComponent<F3DProjectile>();
        if (projectile != null)
        {
            mDamage = projectile.mDamage;
        }
    }

    void Update()
    {
        Transform root = transform.root;
        Transform target = NearestTarget(root.position);
        if (target == null)
        {
            return;
        }
        Quaternion look = Quaternion.LookRotation(target.position - root.position);
        root.rotation = Quaternion.Lerp(root.rotation, look, mTurnRate * Time.deltaTime);
    }

    private Transform NearestTarget(Vector3 _from)
    {
        Transform best = null;
        float bestDistance = float.MaxValue;
        foreach (GameObject obj in NewEnemy.m_EnemyList)
        {
            if (obj == null)
            {
                continue;
            }
            EnemyAi ai = obj.GetComponent<EnemyAi>();
            if (ai == null || !ai.bAbleAttackByMissile)
            {
                continue;
            }
            float distance = Vector3.Distance(_from, obj.transform.position);
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = obj.transform;
            }
        }
        return best;
    }

    /// <summary>
    /// The missile hit (from EnemyAi): despawns it and deactivates it at once, so its projectile
    /// cannot hit again in this step.
    /// </summary>
    public void Boom()
    {
        if (bBoom)
        {
            return;
        }
        bBoom = true;
        Transform root = transform.root;
        F3DPool.instance.Despawn(root);
        root.gameObject.SetActive(false);
    }
}
