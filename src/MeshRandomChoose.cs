/*
 * Swaps in a random mesh from `meshes`, optionally turning the object a random quarter turn (0,
 * 90, 180 or 270 degrees about world up).
 */
using UnityEngine;
using EasyButtons;

public class MeshRandomChoose : MonoBehaviour
{
    public Mesh[] meshes;
    public bool randomizeRotation = true;
    public float chooseRate = 1f;

    void Awake()
    {
        // A roll above `chooseRate` skips the whole step. A rate of 1 never skips, because the
        // float range includes 1.
        if (Random.Range(0f, 1f) > chooseRate)
        {
            return;
        }
        if (randomizeRotation)
        {
            transform.Rotate(Vector3.up, 90 * Random.Range(0, 4), Space.World);
        }
        GetComponent<MeshFilter>().mesh = RandomUtils.RandomChoose(meshes);
    }
}
