using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class SmoothFollow : MonoBehaviour
	{

		// The target we are following
		public Transform target;
		// The distance in the x-z plane to the target
		[SerializeField]
		public float distance = 10.0f;
		// the height we want the camera to be above the target
		[SerializeField]
		private float height = 5.0f;
		[SerializeField]
		public float rotationDamping;
		[SerializeField]
		public float heightDamping;


		void Start(){
			// Finds the target by the Player tag, replacing any target set in the inspector.
			target = GameObject.FindGameObjectWithTag ("Player").transform;
		}
		void LateUpdate ()
		{
			// Early out if we don't have a target
			if (!target)
				return;

			var wantedRotationAngle = target.eulerAngles.y;
			var wantedHeight = target.position.y + height;

			var currentRotationAngle = transform.eulerAngles.y;
			var currentHeight = transform.position.y;

			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

			// Convert the angle into a rotation
			Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			transform.position -= currentRotation * Vector3.forward * distance;

			// Set the height of the camera
			transform.position = new Vector3 (transform.position.x, currentHeight, transform.position.z);

			// Once the level is complete, the camera looks at the car and pulls back to 28 with
			// slower damping. The new values only affect position from the next frame, because
			// this frame's position is already set.
			if (GameplayHandlerScript.isComplete) {
				transform.LookAt (target);
				distance = 28;
				heightDamping = 0.5f;
				rotationDamping = 0.05f;
			}
		}
	}
}
