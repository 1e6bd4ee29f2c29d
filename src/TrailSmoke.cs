/*
 * Turns the attached smoke particles on while the object moves faster than enableSpeed and off
 * otherwise.
 */
using UnityEngine;

public class TrailSmoke : MonoBehaviour {
    public float enableSpeed = 0.5f;
    private ParticleSystem ps;
    private Vector3 prevPos;

    private void Awake()
    {
        this.ps = GetComponent<ParticleSystem>();
        // Starts stopped so no smoke shows before movement is measured.
        this.ps.Stop();
    }

    // Use this for initialization
    void Start () {
        this.prevPos = this.transform.position;
    }

    private void LateUpdate()
    {
        // Speed is frame displacement over frame time, e.g. 0.02 units in 0.02 seconds gives 1,
        // which is above the default 0.5.
        var speed = (this.transform.position - this.prevPos).magnitude / Time.deltaTime;
        this.prevPos = this.transform.position;

        if(speed > this.enableSpeed)
        {
            if(!this.ps.isPlaying)
            {
                this.ps.Play();
            }
        }
        else
        {
            if(this.ps.isPlaying)
            {
                this.ps.Stop();
            }
        }
    }
}
