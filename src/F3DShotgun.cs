/*
 * Deals damage along a ray cast each frame from mTran and plays hit sounds where its particles
 * collide. The ray length grows with time since Start until something on layer 11 is hit, then
 * shrinks to the hit distance. Damage only passes between opposing sides, at most once per cooling
 * period.
 */
using UnityEngine;

public class F3DShotgun : MonoBehaviour {

	public BulletBelong mBulletBelong;
	public float mDamage;
	private HealthManager mHealthmanage;
	private bool bShoot;
	public Transform mTran;
	private RaycastHit hitPoint;
	private float mLastAttackTime;
	private float mLength;
	private float mStartTime;
	/// <summary>
	/// A single timer is shared by all targets, so the shotgun deals at most one hit per 0.2 s in
	/// total.
	/// </summary>
	private float mCoolingTime = 0.2f;
	private float mMaxLength = 350;
	private ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];


	// Use this for initialization
	void Start () {

		mStartTime = Time.time;
		mLength = 1;
	}

	void OnTriggerEnter(Collider other){

		Debug.Log (other.name);
	}
	// Update is called once per frame
	void Update () {

		Ray ();
	}


	void Ray(){

		hitPoint = new RaycastHit();
		// mTran must be assigned before the first Update; the pool's spawn methods set it.
		Ray ray = new Ray(mTran.position,mTran.forward);
		
		// The mask 1 << 11 limits the ray to objects on layer 11.
		if (Physics.Raycast(ray, out hitPoint, mLength, 1 << 11 ))
		{
			mHealthmanage = hitPoint.transform.GetComponent<HealthManager>();
			if(mHealthmanage){
				// Enemy rays hurt Friend or Player targets, and Friend or Player rays hurt Enemy
				// targets. Same-side hits do no damage, although they still shorten the ray.
				if (mBulletBelong == BulletBelong.Enemy && 
				    (mHealthmanage.mBulletBelong == BulletBelong.Friend
				 || mHealthmanage.mBulletBelong == BulletBelong.Player)) {
					if(Time.time - mLastAttackTime >= mCoolingTime)
					{
						mLastAttackTime = Time.time;

						mHealthmanage.BeAttacked( mDamage ,mBulletBelong);
					}
					
				} else if((mBulletBelong == BulletBelong.Friend || mBulletBelong == BulletBelong.Player) 
				          && mHealthmanage.mBulletBelong == BulletBelong.Enemy )
				{
					if(Time.time - mLastAttackTime >= mCoolingTime)
					{
						mLastAttackTime = Time.time;
						
						mHealthmanage.BeAttacked( mDamage ,mBulletBelong);
					}
				}
			}
			mLength = Vector3.Distance(hitPoint.point, mTran.position);
		}
		else if(mLength < mMaxLength)
		{
			// Grows by time since Start. After 2 s the length is 70, and it stops growing at 350.
			// After a miss it jumps straight to this value.
			mLength = Mathf.Min((Time.time - mStartTime)/10*mMaxLength, mMaxLength);

		}
	}

	void OnParticleCollision(GameObject other) {
		// The buffer is replaced whenever the particle system may report more events than it
		// holds, e.g. 20 possible events on the 16-slot buffer allocate a 20-slot array.
		int safeLength = particleSystem.safeCollisionEventSize;
		if (collisionEvents.Length < safeLength){
			collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
		}	
		int numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);
		int i = 0;
		// Each collision point reported this call triggers one hit sound at its intersection.
		while (i < numCollisionEvents) {
			F3DAudioController.instance.ShotGunHit(collisionEvents[i].intersection);
			i++;
		}
	}
}
