using UnityEngine;

public class F3DWarpTunnel : MonoBehaviour {

	public float MaxRotationSpeed;
	public float AdaptationFactor;

	private float speed;
	private float newSpeed;

	void Start ()
	{
		speed = 0;
		// init the rotation direction
		OnDirectionChange();
	}

	// update the rotation direction 
	void OnDirectionChange()
	{
		// pick a speed
		newSpeed = Random.Range(-MaxRotationSpeed, MaxRotationSpeed);

		// call this method again and again
		F3DTime.time.AddTimer( Random.Range(1,5) , 1, OnDirectionChange);
	}

	void Update () 
	{
		// we fairly smooth the speed change
		speed = Mathf.Lerp(speed, newSpeed, Time.deltaTime*AdaptationFactor);

		// rotate the object
		transform.rotation = Quaternion.Lerp(transform.rotation, transform.rotation * Quaternion.Euler(speed,0,0), Time.deltaTime);
	}
}
