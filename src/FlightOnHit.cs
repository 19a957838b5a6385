using UnityEngine;

/// <summary>
/// The player's health (on MoveParent/WW2). Hits and ramming lower it unless the shield is on;
/// at zero the player is dead.
/// </summary>
public class FlightOnHit : MonoBehaviour
{
    public float m_Health;
    public float mTotalHealth;
    public bool m_dead;
    // Share of the total health one ramming takes.
    public float mCollisionShare = 0.1f;

    private Move mMove;

    void Start()
    {
        mMove = transform.parent.GetComponent<Move>();
        ReadHealth();
    }

    void Update()
    {
        // Move.InitMyPlane may run after this Start; take the health once it is set.
        if (mTotalHealth <= 0)
        {
            ReadHealth();
        }
    }

    private void ReadHealth()
    {
        m_Health = Move.m_health;
        mTotalHealth = Move.mTotalHeath;
    }

    /// <summary>
    /// A bullet hit (from HealthManager).
    /// </summary>
    public void OnHit(float _damage)
    {
        if (!CanBeHurt())
        {
            return;
        }
        mMove.m_playwindow.RandomHole();
        mMove.StartRock();
        TakeDamage(_damage);
    }

    /// <summary>
    /// An enemy rammed the player (from EnemyAi).
    /// </summary>
    public void CollisionPlane()
    {
        if (!CanBeHurt())
        {
            return;
        }
        mMove.m_playwindow.RandomBroken();
        mMove.StartBigRock();
        TakeDamage(mTotalHealth * mCollisionShare);
    }

    private bool CanBeHurt()
    {
        return !m_dead && !mMove.m_playwindow.bWudi;
    }

    private void TakeDamage(float _damage)
    {
        // The alarm plays on the first hit only; PlayJingBao ignores later calls.
        mMove.m_playwindow.PlayJingBao();
        m_Health -= _damage;
        if (m_Health <= 0)
        {
            m_Health = 0;
            m_dead = true;
            mMove.m_playwindow.PlayerDeath();
        }
    }
}
