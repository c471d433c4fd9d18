/*
 * While startFans is true, rotates the object each frame by the given degrees per second around x,
 * y and z, on local axes by default.
 */
using UnityEngine;
using MyCustomize;

public class Fans : MonoBehaviour
{
	public bool startFans = false;

	public float rotateSpeedX = 0.0f;

	public float rotateSpeedY = 20.0f;

	public float rotateSpeedZ = 0.0f;


	// Update is called once per frame
	void Update()
	{
		if (startFans == false)
		{
			return;
		}
		float y = Time.deltaTime * rotateSpeedY;
		float x = Time.deltaTime * rotateSpeedX;
		float z = Time.deltaTime * rotateSpeedZ;

		this.transform.Rotate (x, y, z);
	}
}
