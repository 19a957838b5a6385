using UnityEngine;

/// <summary>
/// A hittable part of a plane (on layer 11 with a collider, or on the Rigidbody above one). Hands
/// damage to the plane's EnemyAi, or to the player's FlightOnHit.
/// </summary>
public class HealthManager : MonoBehaviour
{
    // The side of this target.
    public BulletBelong mBulletBelong = BulletBelong.Friend;

    private Move mMove;

    /// <summary>
    /// True when a bullet of side _from damages this target: Enemy hits Friend or Player, Friend
    /// or Player hits Enemy.
    /// </summary>
    public bool IsHitBy(BulletBelong _from)
    {
        if (_from == BulletBelong.Enemy)
        {
            return mBulletBelong == BulletBelong.Friend || mBulletBelong == BulletBelong.Player;
        }
        return mBulletBelong == BulletBelong.Enemy;
    }

    public void BeAttacked(float _damage, BulletBelong _from)
    {
        EnemyAi enemy = FindInParents<EnemyAi>();
        if (enemy != null)
        {
            enemy.BeAttack(_damage, _from);
            // Only a living enemy (still in the list) becomes the player's last target.
            if (_from == BulletBelong.Player && NewEnemy.m_EnemyList.Contains(enemy.gameObject))
            {
                Move move = GetMove();
                if (move != null)
                {
                    move.SetLastEnemy(enemy.gameObject);
                }
            }
            return;
        }
        FlightOnHit player = FindInParents<FlightOnHit>();
        if (player != null)
        {
            player.OnHit(_damage);
        }
    }

    private Move GetMove()
    {
        if (mMove == null)
        {
            GameObject obj = GameObject.Find("MoveParent");
            if (obj != null)
            {
                mMove = obj.GetComponent<Move>();
            }
        }
        return mMove;
    }

    /// <summary>
    /// The first T on this object or one of its parents.
    /// </summary>
    private T FindInParents<T>() where T : Component
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
