using UnityEngine;

/// <summary>
/// The firing-line trigger of an enemy: while the player ("WW2") is inside, the enemy tries to
/// fire, unless it is holding its heading after a burst (FreezeDirection).
/// </summary>
public class CheckForwardAttack : MonoBehaviour
{
    public EnemyAi mEnemyAi;

    void OnTriggerEnter(Collider other)
    {
        CheckPlayer(other);
    }

    void OnTriggerStay(Collider other)
    {
        CheckPlayer(other);
    }

    private void CheckPlayer(Collider _other)
    {
        if (mEnemyAi == null || mEnemyAi.mCurrentPlaneState == EnemyAi.PlaneState.FreezeDirection)
        {
            return;
        }
        // The collider may be WW2 itself or a part of the plane under it.
        for (Transform t = _other.transform; t != null; t = t.parent)
        {
            if (t.name == "WW2")
            {
                mEnemyAi.StartFire();
                return;
            }
        }
    }
}
