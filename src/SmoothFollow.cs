using UnityEngine;

/// <summary>
/// Camera that trails a target at a set distance behind and height above, easing its yaw and height
/// rather than snapping.
/// </summary>
public class SmoothFollow : MonoBehaviour {

	public 	Transform 	target;
	public 	float 		distance 		= 10.0f;
	public 	float 		height 			= 5.0f;
	public 	float 		heightDamping 	= 2.0f;
	public 	float 		rotationDamping = 3.0f;

	[ AddComponentMenu( "Camera-Control/Smooth Follow" ) ]
	void LateUpdate () {
		// Early out if we dont have a target
		if ( !target )
		{
			// With no target set, the camera adopts the Player-tagged object but waits one frame
			// before moving.
			GameObject player = GameObject.FindGameObjectWithTag( "Player" );
		 	if ( player != null )
		 	{
				target = player.transform;
			}
		 	return;
		}

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// Damping times deltaTime is the fraction closed per frame: at 3 and 0.02 s, 6% of the
		// remaining yaw gap.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

		transform.position = target.position;
		// Only yaw is used, so the camera sits behind the target on the horizontal plane whatever
		// its pitch or roll.
		transform.position -= currentRotation * Vector3.forward * distance;

		// Set the height of the camera
		transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
		
		// Always look at the target
		transform.LookAt ( target );
	}
}
