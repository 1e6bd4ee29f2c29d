/*
 * After Emit is called, moves an object along a fixed direction at a random speed. When the run
 * ends, it replaces the object with an explosion effect and destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class EmitItem : MonoBehaviour
{
    public Vector3 direction;
    public Vector2 speedRange = new Vector2(2, 5);
    public float life = 5f;
    float speed;
    bool isPlaying;
    float playingTime;

    float stopY = -0.7f;

    public void Emit() {
        speed = Random.Range(speedRange.x, speedRange.y);
        isPlaying = true;
        // From() makes the object grow from scale 0 to its current scale over 0.3 s.
        transform.DOScale(0, 0.3f).From();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPlaying) {
            return;
        }

        float dt = Time.deltaTime;
        transform.position += dt * direction * speed;
        playingTime += dt;

        // The run ends once y reaches -0.7 or the life time passes. An object already at or above
        // -0.7 ends on its first moving frame.
        if (transform.position.y >= stopY || playingTime > life) {
            isPlaying = false;
            Exposion.Create(transform.position, ExposionType.PestBreed);
            Destroy(gameObject);
        }
    }
}
