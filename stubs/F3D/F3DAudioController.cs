// Stand-in for the FORGE3D pack's F3DAudioController: only the shotgun hit sound.
using UnityEngine;

public class F3DAudioController : MonoBehaviour
{
    public static F3DAudioController instance;

    public AudioClip shotGunHit;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the shotgun hit sound at _pos through the pool; the pool gives none while sound is off.
    /// </summary>
    public void ShotGunHit(Vector3 _pos)
    {
        AudioSource source = F3DPool.instance.SpawnAudio(shotGunHit, _pos, null);
        if (source != null)
        {
            source.Play();
        }
    }
}
