/*
 * Every LateUpdate, keeps the shadow at its starting world rotation and at a fixed vertical offset
 * from its parent's position.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
    float offsetY;
    Quaternion originRotation;

    void Awake()
    {
        this.originRotation = transform.rotation;
        this.offsetY = transform.localPosition.y;
    }

    void LateUpdate()
    {
        // forbid rotation change
        transform.rotation = this.originRotation;
        transform.position = transform.parent.position + new Vector3(0, offsetY, 0);
    }
}
