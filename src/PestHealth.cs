/*
 * Tracks a pest's integer health and turns it into visuals, breeding and death. Eat and Hit change
 * health, then CheckHealth decides on death, which notifies the manager, or on breeding, which
 * resets health to bornHealth and calls the control's Breed. RenderHealth then swaps the body mesh
 * and texture, with a grow-and-evolve tween at health 2. Each Update, RenderPart picks the
 * face-part mesh from health, recent pest collisions and the manager's eater and slow-down state,
 * and plays a hit sound. The manager must be assigned before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

/// <summary>
/// Mesh and texture pair applied together to the pest body; pestShapes index 0 is used for health
/// 1, index 1 after evolving at health 2, and index 2 at zero or below.
/// </summary>
[System.Serializable]
public class PestShape
{
    public Mesh mesh;
    public Texture texture;
}

[RequireComponent(typeof(PestControl))]
public class PestHealth : MonoBehaviour
{
    [HideInInspector]
    public PestManager manager;

    public Color offColor;
    public Color onColor;

    public int breedHealth = 5;
    public int bornHealth = 1;
    public float healthEvolveTime = 0.3f;

    /// <summary>
    /// True from the start of the health-2 tween until its shrink-back step completes.
    /// </summary>
    public bool isEvolving = false;

    public PestShape[] pestShapes;
    public Mesh pestPartNormal;
    public Mesh pestPartFat;
    public Mesh pestPartDie;
    public Mesh[] pestPartsOnAte;
    public Mesh[] pestPartsOnHit;
    public Mesh[] pestPartsOnSlow;

    private int health;
    private bool died = false;
    public bool Died
    {
        get
        {
            return this.died;
        }
    }

    private PestControl control;
    private MeshFilter pestMesher;
    private MeshFilter pestPartMesher;
    private MeshRenderer pestRenderer;
    private Transform pestBody;

    /// <summary>
    /// Set by a collision with a Pest-tagged object and cleared in LateUpdate, so it only reads
    /// true during the Update of the frame that reported the collision.
    /// </summary>
    private bool rawCollided = false;

    private const float hitAnimationDuration = 0.5f;
    private const float hitAnimationInterval = 0.3f;
    private const float hitAnimationHoldingTime = 0.8f;
    /// <summary>
    /// Counts down from hitAnimationHoldingTime after a hit; while above hitAnimationInterval the
    /// hit face is held, and a new hit reaction waits until it reaches zero.
    /// </summary>
    private float hitAnimationRestTime = 0f;

    private void Start()
    {
        this.control = this.manager.control;

        this.health = this.bornHealth;
        this.pestBody = this.transform.Find("PestBody");
        this.pestMesher = this.pestBody.GetComponent<MeshFilter>();
        this.pestRenderer = this.pestBody.GetComponent<MeshRenderer>();

        var partTransform = this.pestBody.Find("PestPart");
        this.pestPartMesher = partTransform.GetComponent<MeshFilter>();

        // Applies the born-health shape right away; with bornHealth at 1 this selects
        // pestShapes[0].
        CheckHealth();
    }

    private void Update()
    {
        RenderPart();
    }

    private void LateUpdate()
    {
        this.rawCollided = false;
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Pest")
        {
            this.rawCollided = true;
        }
    }

    /// <summary>
    /// Per-frame priority is the dead face, then the fat face at health 2, then, once the hit timer
    /// is at or below hitAnimationInterval, the eating, slowed or normal face; eating and slowed
    /// meshes are re-chosen at random every frame. Example: a collision with the timer at zero sets
    /// it to 0.8 and falls to the rawCollided branch for a hit face, which stays until the timer
    /// drops to 0.3 about half a second later.
    /// </summary>
    private void RenderPart()
    {
        var time = Time.deltaTime;

        if(this.hitAnimationRestTime > 0)
        {
            this.hitAnimationRestTime -= time;
        }

        var hitted = false;

        if(this.rawCollided && this.hitAnimationRestTime <= 0f)
        {
            this.hitAnimationRestTime = hitAnimationHoldingTime;
            hitted = true;
        }

        if(this.health <= 0)
        {
            this.pestPartMesher.mesh = this.pestPartDie;
        }
        else if(this.health == 2)
        {
            this.pestPartMesher.mesh = this.pestPartFat;
        }
        else if(this.hitAnimationRestTime <= hitAnimationInterval)
        {
            if(this.manager.eater.isEating)
            {
                this.pestPartMesher.mesh = RandomUtils.RandomChoose(this.pestPartsOnAte);
            }
            else if(this.manager.control.slowDownRestTime > 0f)
            {
                this.pestPartMesher.mesh = RandomUtils.RandomChoose(this.pestPartsOnSlow);
            }
            else
            {
                this.pestPartMesher.mesh = this.pestPartNormal;
            }
        }
        else if(this.rawCollided)
        {
            this.pestPartMesher.mesh = RandomUtils.RandomChoose(this.pestPartsOnHit);
        }

        // The sound is tied to the cooldown, so at most one hit sound plays per 0.8 seconds per
        // pest.
        if(hitted)
        {
            SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.pestHits), GlobalConfig.i.pestHitVolume,
                                    track: transform,
                                    isGlobal: true,
                                    pitch: true);
        }
    }

    /// <summary>
    /// Health 3 and 4 match no branch, so the evolved shape from health 2 stays until breeding or
    /// death changes it.
    /// </summary>
    private void RenderHealth()
    {
        if (this.health == 2)
        {
            this.isEvolving = true;
            // The body grows to 1.2 over 0.2s, then Evolve waits another 0.2s before swapping the
            // shape, while the second step scales back over healthEvolveTime minus 0.2 (0.1s by
            // default); with default values the swap lands about 0.1s after the shrink and
            // isEvolving have finished.
            DOTween.Sequence().
                Append(
                     this.pestBody.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f)
                    .OnComplete(() =>
                    {
                        StartCoroutine(Evolve(1));
                    })                               
                )
                .Append(
                    this.pestBody.DOScale(Vector3.one, this.healthEvolveTime - 0.2f).OnComplete(() =>
                    {
                        this.isEvolving = false;
                    })
                );
        }
        else if (this.health == 1)
        {
            ChangeShape(this.pestShapes[0]);
        }
        else if (this.health <= 0)
        {
            ChangeShape(this.pestShapes[2]);
        }
    }

    private IEnumerator Evolve(int index)
    {
        yield return new WaitForSeconds(0.2f);
        ChangeShape(this.pestShapes[index]);
    }

    private void ChangeShape(PestShape shape)
    {
        this.pestMesher.mesh = shape.mesh;
        this.pestRenderer.material.SetTexture("_MainTex", shape.texture);
    }

    /// <summary>
    /// Breeding example: at health 4, Eat makes 5, which reaches breedHealth, so health returns to
    /// 1, Breed is called, and RenderHealth shows pestShapes[0]. Death also falls through to
    /// RenderHealth so the dead shape is shown.
    /// </summary>
    private void CheckHealth()
    {
        if(this.health <= 0)
        {
            this.died = true;
            this.manager.Die();
        }
        else if(this.health >= this.breedHealth)
        {
            this.health = this.bornHealth;
            this.control.Breed();
        }
        RenderHealth();
    }

    /// <summary>
    /// The default damage of 2 kills a pest at 1 or 2 health in one call.
    /// </summary>
    public void Hit(int count = 2)
    {
        this.health -= count;
        CheckHealth();
    }

    public void Eat(int count = 1)
    {
        this.health += count;
        CheckHealth();
    }
}
