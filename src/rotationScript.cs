using UnityEngine;

public class rotationScript : MonoBehaviour {

	private int speed = 200;
	/// <summary>
	/// Static and shared by every wheel using this script. Wheels turn at 200 degrees per second
	/// about their local x-axis.
	/// </summary>
	public static bool rotateWheel = false;
	// Update is called once per frame
	void Update () {

		if (rotateWheel) {
			transform.Rotate (Vector3.right * Time.deltaTime * speed);
		}
	}
}
