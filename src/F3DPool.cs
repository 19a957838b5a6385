/*
 * Creates weapon effects and audio sources on demand and fills in their damage and owner settings.
 * Every spawn method instantiates a fresh object (through AssetManager, or Unity's Instantiate for
 * audio), sets parent, position and rotation, activates it, configures the relevant component and
 * then broadcasts "OnSpawned" to the object and its children. Despawn broadcasts "OnDespawned" and
 * destroys the object. The static instance is assigned in Start, so it stays null until this
 * component's Start has run.
 */
using UnityEngine;
using System.Collections.Generic; 

public class F3DPool : MonoBehaviour {
	// singleton instance
	public static F3DPool instance;

	[Header("VFX Pool")]
	// pool of things, it's better to group them per effect system
	public Transform[] poolItems;
	// amount of each object to create
	public int[] poolLength;

	[Header("Audio Pool")]
	// contains the prefab used by the audio pool 
	public Transform audioSourcePrefab;
	// pool of audio to spawn 
	public AudioClip[] audioPoolItems;
	// amount of each audio to create
	public int[] audioPoolLength;

	// dictionary containing for each key, the list of items associated
	private Dictionary< Transform, Transform[] > pool;
	private Dictionary< AudioClip, AudioSource[] > audioPool;

	void Start()
	{
		instance = this;
	}
	/// <summary>
	/// Loads the muzzle prefab named by the weapon type and attaches it to parent at parent's exact
	/// pose, so the flash follows the barrel as it moves.
	/// </summary>
	public Transform SpawnMuzzle(DB_WeaponsType _type, Transform parent)
	{
		Transform clone;
		clone = AssetManager.Instantiate(_type.MuzzlePath).transform;

		clone.parent = parent;
		clone.position = parent.position;
		clone.rotation = parent.rotation;
		clone.gameObject.SetActive ( true );
		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}
	/// <summary>
	/// Builds the projectile prefab for a weapon type at parent's pose, then picks which component
	/// to configure from _type.Id. Most cases also spawn a muzzle flash; ids 3 and 8 to 11 do not.
	/// An unknown id configures nothing, but the clone is still named, broadcast and returned.
	/// </summary>
	public Transform SpawnProjectile(DB_WeaponsType _type, Transform parent, BulletBelong _bullet_belong, float _damage, float _rate, float _speed)
	{
		Transform clone;
		clone = AssetManager.Instantiate(_type.ProjectilePath).transform;

		// The clone starts detached so that, once fired, it moves independently of the shooter;
		// some cases below reattach it.
		clone.parent = null;
		clone.position = parent.position;
		clone.rotation = parent.rotation;
		clone.gameObject.SetActive ( true );
		switch(_type.Id)
		{
		case 1:
			{
				
				SpawnMuzzle(_type, parent);
				F3DProjectile _projectile = clone.GetComponent<F3DProjectile> ();
				_projectile.velocity = _speed;
				_projectile.mDamage = _damage;
				_projectile.mBulletBelong = _bullet_belong;
				// The id is cast straight to F3DFXType, so id 1 becomes the enum member whose
				// value is 1.
				_projectile.fxType = (F3DFXType)_type.Id;
			}
			break;
		case 2:
			{
				SpawnMuzzle(_type, parent);
				F3DProjectile _projectile = clone.GetComponent<F3DProjectile> ();
				_projectile.velocity = _speed;
				_projectile.mDamage = _damage;
				_projectile.mBulletBelong = _bullet_belong;
				_projectile.fxType = (F3DFXType)_type.Id;
			}
			break;
		case 3:
			{
				F3DBeam _beam = clone.GetComponent<F3DBeam> ();
				_beam.mBulletBelong = _bullet_belong;
				_beam.mDamage = _damage;
				_beam.fxType = (F3DFXType)_type.Id;
			}
			break;
		// The shotgun gets mTran = parent, which F3DShotgun uses every frame as its ray origin and
		// direction; no fxType is set here.
		case 4:
			{
				SpawnMuzzle(_type, parent);
				F3DShotgun _beam = clone.GetComponent<F3DShotgun> ();
				_beam.mBulletBelong = _bullet_belong;
				_beam.mDamage = _damage;
				_beam.mTran = parent;
			}
			break;
		case 5:
			{
				SpawnMuzzle(_type, parent);
				F3DProjectile _projectile = clone.GetComponent<F3DProjectile> ();
				_projectile.velocity = _speed;
				_projectile.mDamage = _damage;
				_projectile.mBulletBelong = _bullet_belong;
				_projectile.fxType = (F3DFXType)_type.Id;
			}
			break;
		case 6:
			{
				SpawnMuzzle(_type, parent);
				F3DBeam _beam = clone.GetComponent<F3DBeam> ();
				_beam.mBulletBelong = _bullet_belong;
				_beam.mDamage = _damage;
				_beam.fxType = (F3DFXType)_type.Id;
			}
			break;
		case 7:
			{
				SpawnMuzzle(_type, parent);
				F3DProjectile _projectile = clone.GetComponent<F3DProjectile> ();
				_projectile.velocity = _speed;
				_projectile.mDamage = _damage;
				_projectile.mBulletBelong = _bullet_belong;
				_projectile.fxType = (F3DFXType)_type.Id;
			}
			break;
		// Ids 8 and 9 share this branch. The beam is reattached to parent so it stays on the gun,
		// and _rate becomes its damage cooldown.
		case 8:
		case 9:
			{
				clone.parent = parent;
				F3DBeam _beam = clone.GetComponent<F3DBeam> ();
				_beam.mBulletBelong = _bullet_belong;
				_beam.mDamage = _damage;
				_beam.mCoolingTime = _rate;
				_beam.fxType = (F3DFXType)_type.Id;
			}
			break;
		// Lightning and flame (ids 10 and 11) follow the same pattern as the continuous beam:
		// attached to the gun, with _rate as the cooldown.
		case 10:
			{
				clone.parent = parent;
				F3DLightning _lightning= clone.GetComponent<F3DLightning> ();
				_lightning.mBulletBelong = _bullet_belong;
				_lightning.mDamage = _damage;
				_lightning.mCoolingTime = _rate;
			}
			break;
		case 11:
			{
				clone.parent = parent;
				F3DFlameThrower _duoguanFlameThrower= clone.GetComponent<F3DFlameThrower> ();
				_duoguanFlameThrower.mBulletBelong = _bullet_belong;
				_duoguanFlameThrower.mDamage = _damage;
				_duoguanFlameThrower.mCoolingTime = _rate;
			}
			break;
		case 12:
			{
				// The clone is moved 30 units along its own forward axis, e.g. with forward
				// (0,0,1) it starts at position + (0,0,30). The muzzle still spawns at parent.
				clone.position = clone.position+clone.forward*30;
				SpawnMuzzle(_type, parent);
				F3DProjectile _projectile = clone.GetComponent<F3DProjectile> ();
				_projectile.velocity = _speed;
				_projectile.mDamage = _damage;
				_projectile.mBulletBelong = _bullet_belong;
				_projectile.fxType = (F3DFXType)_type.Id;

			}
			break;
		default:
			break;
		}

		// The name depends on the owner; any other BulletBelong value keeps the name Unity gave
		// the instance.
		if( _bullet_belong == BulletBelong.Friend )
			clone.name = "FirendBullet";
		else if( _bullet_belong == BulletBelong.Enemy )
			clone.name = "EnemyBullet";
		else if( _bullet_belong == BulletBelong.Player )
			clone.name = "PlayerBullet";
		
		// Broadcasting after all fields are set means OnSpawned receivers already see the damage,
		// owner and speed values.
		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}

	// This is a simple spawn method which just spawn an object
	public Transform Spawn(Transform obj, Vector3 pos, Quaternion rot, Transform parent)
	{
		// Copies the given prefab's GameObject; the source object itself is not moved or changed.
		Transform clone;
		clone = AssetManager.Instantiate( obj.gameObject ).transform;
		clone.parent = parent;
		clone.position = pos;
		clone.rotation = rot;
		clone.gameObject.SetActive ( true );

		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}

	// This spawn methods is specific to the F3DBeam prefab, it fill some of the variable for you
	public Transform SpawnSniper(Transform obj, Vector3 pos, Quaternion rot, Transform parent, BulletBelong _bullet_belong, float _damage)
	{
		Transform clone;
		clone = AssetManager.Instantiate( obj.gameObject ).transform;
		clone.parent = parent;
		clone.position = pos;
		clone.rotation = rot;
		clone.gameObject.SetActive ( true );

		// The prefab must have an F3DBeam on its root, because GetComponent finds nothing
		// otherwise and the assignments below then fail.
		F3DBeam _beam = clone.GetComponent<F3DBeam>();
		_beam.mBulletBelong = _bullet_belong;
		_beam.mDamage = _damage;

		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}

	// This spawn methods is specific to the F3DShotgun prefab, it fill some of the variable for you
	public Transform SpawnShotgun(Transform obj, Vector3 pos, Quaternion rot, Transform parent, BulletBelong _bullet_belong, float _damage, Transform _tran)
	{
		Transform clone;
		clone = AssetManager.Instantiate( obj.gameObject ).transform;
		clone.parent = parent;
		clone.position = pos;
		clone.rotation = rot;
		clone.gameObject.SetActive ( true );

		// mTran is passed separately from parent, so the shotgun's ray can come from a different
		// transform than the one it is attached to.
		F3DShotgun _beam = clone.GetComponent<F3DShotgun>();
		_beam.mBulletBelong = _bullet_belong;
		_beam.mDamage = _damage;
		_beam.mTran = _tran;

		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}

	// This spawn methods is specific to the F3DSimpleContinuousBeam prefab, it fill some of the variable for you
	public Transform Spawn(Transform obj, Vector3 pos, Quaternion rot, Transform parent, BulletBelong _bullet_belong, float _damage, float _rate)
	{
		Transform clone;
		clone = AssetManager.Instantiate( obj.gameObject ).transform;
		clone.parent = parent;
		clone.position = pos;
		clone.rotation = rot;
		clone.gameObject.SetActive ( true );


		// Fill the variable for you ...
		F3DBeam _beam = clone.GetComponent<F3DBeam>();
		F3DLightning _lightning = clone.GetComponent<F3DLightning>();
		F3DFlameThrower _duoguanFlameThrower = clone.GetComponent<F3DFlameThrower>();
		// Only the first component found in the order beam, lightning, flame is configured. If
		// none is present, the object is spawned without damage settings.
		if (_beam) 
		{
			_beam.mBulletBelong = _bullet_belong;
			_beam.mDamage = _damage;
			_beam.mCoolingTime = _rate;
		}
		else if(_lightning)
		{
			_lightning.mBulletBelong = _bullet_belong;
			_lightning.mDamage = _damage;
			_lightning.mCoolingTime = _rate;
		}
		else if(_duoguanFlameThrower)
		{
			_duoguanFlameThrower.mBulletBelong = _bullet_belong;
			_duoguanFlameThrower.mDamage = _damage;
			_duoguanFlameThrower.mCoolingTime = _rate;
		}

		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}


	// This spawn methods is specific to the F3DStandardProjectile prefab, it fill some of the variable for you
	public Transform SpawnProjectile(Transform obj, Vector3 pos, Quaternion rot, Transform parent, float speed, BulletBelong _bullet_belong, float _damage )
	{
		Transform clone;
		clone = AssetManager.Instantiate( obj.gameObject ).transform;
		clone.parent = parent;
		clone.position = pos;
		clone.rotation = rot;
		clone.gameObject.SetActive ( true );


		// Fill the variable for you ...
		F3DProjectile _projectile = clone.GetComponent<F3DProjectile> ();
		_projectile.velocity = speed;
		_projectile.mDamage = _damage;
		_projectile.mBulletBelong = _bullet_belong;

		// Uses the same owner-based naming as the id-based SpawnProjectile.
		if( _bullet_belong == BulletBelong.Friend )
			clone.name = "FirendBullet";
		else if( _bullet_belong == BulletBelong.Enemy )
			clone.name = "EnemyBullet";
		else if( _bullet_belong == BulletBelong.Player )
			clone.name = "PlayerBullet";

		// Send a message to every child. Your UDATABLE object would do stuff there
		clone.BroadcastMessage( "OnSpawned",  SendMessageOptions.DontRequireReceiver );
		return clone;
	}


	// SpawnAudio spawn an audio to replay it
	public AudioSource SpawnAudio(AudioClip clip, Vector3 pos, Transform parent)
	{
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so sound stays off until "Sound" is
		// saved as non-zero. Callers must handle a null return.
		if(PlayerPrefs.GetInt ("Sound") == 0)
			return null;
		
		// The source is created at the origin and only moved after it is parented, so pos ends up
		// as its world position.
		AudioSource clone = ((Transform)Instantiate(audioSourcePrefab, Vector3.zero, Quaternion.identity)).GetComponent<AudioSource>();
		clone.clip = clip;
		clone.transform.parent = parent;
		clone.transform.position = pos;

		clone.gameObject.SetActive ( true );

		// send a message to every child. Your UDATABLE object would do stuff there
		clone.BroadcastMessage( "OnSpawned", SendMessageOptions.DontRequireReceiver );
		
		return clone;
	}

	// despawn an object
	public void Despawn( Transform obj )
	{
		// The message goes out before Destroy so receivers run while the object and its children
		// still exist.
		obj.BroadcastMessage( "OnDespawned", SendMessageOptions.DontRequireReceiver );

		Destroy ( obj.gameObject );
	}
}
