using UnityEngine;

/// <summary>
/// The trigger ahead of an enemy: another plane entering it (an other enemy or the player "WW2")
/// makes the enemy avoid it.
/// </summary>
public class CheckForward : MonoBehaviour
{
    public EnemyAi _enemy_ai;

    void OnTriggerEnter(Collider other)
    {
        if (_enemy_ai == null)
        {
            return;
        }
        for (Transform t = other.transform; t != null; t = t.parent)
        {
            EnemyAi ai = t.GetComponent<EnemyAi>();
            if (ai != null)
            {
                // Its own plane is not an obstacle.
                if (ai != _enemy_ai)
                {
                    _enemy_ai.NeedAvoid();
                }
                return;
            }
            if (t.name == "WW2")
            {
                _enemy_ai.NeedAvoid();
                return;
            }
        }
    }
}
