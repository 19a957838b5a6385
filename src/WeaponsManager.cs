using UnityEngine;

/// <summary>
/// The three weapons of a plane (gun, laser, missile). One fires at a time: a shot every rate
/// seconds through F3DPool, or, for the lasting effects (the shotgun, id 4, and ids 8 to 11), one
/// effect kept until Stop.
/// </summary>
public class WeaponsManager : MonoBehaviour
{
    public BulletBelong mBulletBelong;
    // Missiles the plane carries (the plane's MissileMaxNum, set on the prefab); 0 = none.
    public int mTotalMissile;
    // Missiles fired and not yet reloaded (UIPlayWindow counts them back down).
    public int mCurrentMissile;

    private class Weapon
    {
        public Transform mTran;
        public DB_WeaponsType mType;
        public float mRate;
        public float mDamage;
        public float mSpeed;
    }

    private Weapon mBallistic;
    private Weapon mLaser;
    private Weapon mMissile;
    private Weapon mFiring;
    private Transform mContinuous;

    // The bool is passed false by every caller and read nowhere, so it is not stored.
    public void SetBallistic(Transform _tran, DB_WeaponsType _type, float _rate, float _damage, float _speed, bool _b)
    {
        mBallistic = MakeWeapon(_tran, _type, _rate, _damage, _speed);
    }

    public void SetLaser(Transform _tran, DB_WeaponsType _type, float _rate, float _damage)
    {
        mLaser = MakeWeapon(_tran, _type, _rate, _damage, 0);
    }

    public void SetMissile(Transform _tran, DB_WeaponsType _type, float _rate, float _damage, float _speed, bool _b)
    {
        mMissile = MakeWeapon(_tran, _type, _rate, _damage, _speed);
    }

    public void BallisticFire()
    {
        StartFiring(mBallistic);
    }

    public void LaserFire()
    {
        StartFiring(mLaser);
    }

    public void MissileFire()
    {
        StartFiring(mMissile);
    }

    /// <summary>
    /// Ends the firing weapon and removes its continuous effect.
    /// </summary>
    public void Stop()
    {
        CancelInvoke("FireOne");
        mFiring = null;
        if (mContinuous != null)
        {
            F3DPool.instance.Despawn(mContinuous);
        }
        mContinuous = null;
    }

    private Weapon MakeWeapon(Transform _tran, DB_WeaponsType _type, float _rate, float _damage, float _speed)
    {
        Weapon weapon = new Weapon();
        weapon.mTran = _tran;
        weapon.mType = _type;
        weapon.mRate = _rate;
        weapon.mDamage = _damage;
        weapon.mSpeed = _speed;
        return weapon;
    }

    /// <summary>
    /// A weapon never set does nothing; the weapon already firing keeps its rhythm.
    /// </summary>
    private void StartFiring(Weapon _weapon)
    {
        if (_weapon == null || _weapon.mType == null || _weapon == mFiring)
        {
            return;
        }
        Stop();
        mFiring = _weapon;
        int id = _weapon.mType.Id;
        if (id == 4 || id >= 8 && id <= 11)
        {
            mContinuous = Spawn(_weapon);
            return;
        }
        // The first shot leaves at once, the next ones every mRate seconds.
        FireOne();
        if (mFiring != null && _weapon.mRate > 0)
        {
            InvokeRepeating("FireOne", _weapon.mRate, _weapon.mRate);
        }
    }

    private void FireOne()
    {
        if (mFiring == null)
        {
            return;
        }
        if (mFiring == mMissile)
        {
            if (mCurrentMissile >= mTotalMissile)
            {
                Stop();
                return;
            }
            mCurrentMissile++;
        }
        Spawn(mFiring);
    }

    private Transform Spawn(Weapon _weapon)
    {
        return F3DPool.instance.SpawnProjectile(_weapon.mType, _weapon.mTran, mBulletBelong, _weapon.mDamage, _weapon.mRate, _weapon.mSpeed);
    }
}
