/*
 * Spins with an axis that wanders: the per-second angles start at `speed` on every axis.
 */
using UnityEngine;

public class SelfRotate : MonoBehaviour
{
    public float speed = 1f;
    Vector3 delta;
    Quaternion q;

    void Start()
    {
        delta = Vector3.one * speed;
        q = Quaternion.AngleAxis(0.1f, Vector3.up);
    }

    void Update()
    {
        // Turning `delta` 0.1 degree about up each frame makes the drift depend on frame rate.
        delta = q * delta;
        transform.Rotate(delta * Time.deltaTime);
    }
}
