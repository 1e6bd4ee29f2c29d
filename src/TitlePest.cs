/*
 * Gives this object's Rigidbody random pushes: a countdown runs each physics step, and when it
 * ends it applies a random acceleration and picks a new wait.
 */
using UnityEngine;

public class TitlePest : MonoBehaviour {
	/// <summary>
	/// Starts at zero, so the first push comes on the first physics step.
	/// </summary>
	private float restTime;
	private Rigidbody rigidbody;

	public float intervalMin = 1;
	public float intervalMax = 5;

	// Use this for initialization
	void Awake () {
		rigidbody = GetComponent<Rigidbody>();
	}

	void FixedUpdate () {
		restTime -= Time.fixedDeltaTime;
		if (restTime <= 0) {
			// Each axis gets an acceleration between -3 and 3.
			rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * 3f, ForceMode.Acceleration);
			restTime = Random.Range(intervalMin, intervalMax);
		}
	}
}
