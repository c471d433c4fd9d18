using UnityEngine;

public class AutoDelayDestroy : MonoBehaviour {

    public float delay;

    private float timeCount;

	// Use this for initialization
	void Start () {
        timeCount = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// A delay of zero or less means the object is never destroyed.
		if(delay <= 0) {
            return;
        }

        timeCount += Time.deltaTime;

        if(timeCount > delay) {
            Destroy(gameObject);
        }
    }
}
