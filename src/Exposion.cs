using UnityEngine;

/// <summary>
/// A one-shot burst of particles from one of ResourceCenter's explosion prefabs; removes itself
/// when its longest particle system is over.
/// </summary>
public class Exposion : MonoBehaviour
{
    /// <summary>
    /// With transform given, the burst is parented to it and follows it.
    /// </summary>
    public static Exposion Create(Vector3 position, ExposionType type, Transform transform = null, Color? color = null,
                                  float velocity = 1f, float scale = 1f, float diameter = 1f)
    {
        var go = Instantiate(GetPrefab(type), position, Quaternion.identity, transform);
        var duration = 0f;
        foreach (var particle in go.GetComponentsInChildren<ParticleSystem>())
        {
            var main = particle.main;
            if (color.HasValue)
            {
                main.startColor = color.Value;
            }
            main.startSpeedMultiplier *= velocity;
            main.startSizeMultiplier *= scale;
            var shape = particle.shape;
            shape.radius *= diameter;
            particle.Play();
            duration = Mathf.Max(duration, main.duration);
        }
        Destroy(go, duration);
        return go.AddComponent<Exposion>();
    }

    static GameObject GetPrefab(ExposionType type)
    {
        switch (type)
        {
            case ExposionType.PlayerHit:
                return ResourceCenter.i.PlayerExposionPrefab;
            case ExposionType.PlayerBoost:
                return ResourceCenter.i.PlayerBoostExposionPrefab;
            case ExposionType.Love:
                return ResourceCenter.i.LoveExposionPrefab;
            default:
                return ResourceCenter.i.ExposionPrefab;
        }
    }
}
