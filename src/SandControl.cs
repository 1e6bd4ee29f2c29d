/*
 * Plays a one-shot dust burst from the attached particle system: small and at normal speed for
 * steps, large and slower for hits.
 */
using UnityEngine;

public class SandControl : MonoBehaviour {
    private ParticleSystem particle;
    /// <summary>
    /// MainModule is a handle on the system, so setting simulationSpeed on this cached copy still
    /// changes the particle system.
    /// </summary>
    private ParticleSystem.MainModule particleMain;
    /// <summary>
    /// Each burst fires at time zero, with 2 to 4 particles when walking and exactly 100 when
    /// hitting.
    /// </summary>
    ParticleSystem.Burst[] walkingBursts = new ParticleSystem.Burst[] { new ParticleSystem.Burst(0f, 2, 4) };
    ParticleSystem.Burst[] hittingBursts = new ParticleSystem.Burst[] { new ParticleSystem.Burst(0f, 100, 100) };

    // Use this for initialization
    void Awake()
    {
        this.particle = GetComponent<ParticleSystem>();
        this.particleMain = particle.main;
    }

    public void EmitWalkingSand()
    {
        this.particleMain.simulationSpeed = 1f;
        this.particle.emission.SetBursts(walkingBursts);
        this.particle.Play();
    }

    public void EmitHittingSand()
    {
        this.particleMain.simulationSpeed = 0.8f;
        this.particle.emission.SetBursts(hittingBursts);
        this.particle.Play();
    }
}
