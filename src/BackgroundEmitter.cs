/*
 * Scatters decorative objects around the emitter at startup. It first clamps its own height, then
 * spawns two copies of prefab and one of banana. Each copy is parented to the emitter, placed at a
 * random nearby spot, randomly rotated and given a random SelfRotate spin speed.
 */
using System;
using UnityEngine;

public class BackgroundEmitter : MonoBehaviour
{
    public GameObject prefab;
    public GameObject banana;
    public Vector2 interval = new Vector2(6, 10);
    public float activeDistance = 25f;
    Transform mainCam;
    float restTime = 0;

    // Start is called before the first frame update
    void Start()
    {
        Vector3 pos = transform.position;
        // Mathf.Min keeps the emitter at y = -2 or lower: a y of 0.5 becomes -2, while -5 stays
        // -5.
        pos.y = Mathf.Min(-2, pos.y);
        transform.position = pos;
        mainCam = Camera.main.transform;
        restTime = UnityEngine.Random.Range(0, this.interval.y);
        Emit(prefab);
        Emit(prefab);
        Emit(banana);
    }

    void Emit(GameObject g)
    {
        // Each random offset is multiplied by 3, so x and z land within ±3 of the emitter and y
        // between -0.3 and 1.5 above it.
        Vector3 origin = transform.position + new Vector3(UnityEngine.Random.Range(-1, 1f), UnityEngine.Random.Range(-0.1f, 0.5f), UnityEngine.Random.Range(-1, 1f)) * 3;
        GameObject instance = Instantiate(g);
        instance.transform.parent = transform;
        instance.transform.position = origin;
        instance.transform.rotation = UnityEngine.Random.rotation;
        // Every emitted prefab must carry a SelfRotate component, or the speed assignment below
        // throws a NullReferenceException.
        var controller = instance.GetComponent<SelfRotate>();
        controller.speed = UnityEngine.Random.Range(8f, 20f);
    }
}
