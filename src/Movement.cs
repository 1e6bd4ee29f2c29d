/*
 * Abstract base for movers, exposing a shared public velocity vector.
 */
using UnityEngine;

public abstract class Movement : MonoBehaviour
{
    public Vector3 velocity;
}
