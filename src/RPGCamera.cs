using UnityEngine;

/// <summary>
/// Keeps the arena's camera pose and follows the target sideways, its x held within the arena's
/// limits.
/// </summary>
public class RPGCamera : MonoBehaviour
{
	public Transform target;
	public float horizontalMin;
	public float horizontalMax;

	public void ReinitAsTargetFollowing(Transform target, float min, float max)
	{
		this.target = target;
		this.horizontalMin = min;
		this.horizontalMax = max;
	}

	void Update()
	{
		// A dead fighter's body is destroyed: the camera then stays where it is.
		if (target == null)
		{
			return;
		}
		Vector3 p = transform.position;
		p.x = Mathf.Clamp(target.position.x, horizontalMin, horizontalMax);
		transform.position = p;
	}
}
