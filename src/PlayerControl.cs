/*
 * Drives the player. Mapped input becomes a velocity in Update, and FixedUpdate moves the
 * rigidbody with it. A timed speed boost tints the body, sand and footprints while it counts down.
 * Hit, death, eating and jump feedback is also played here, swapping the normal face part for
 * random win or lose parts. Jumps are DOTween sequences that set isJumping and pause the portal.
 * On landing they restore the parts, resume the portal and ask the collector to check for
 * overlapping items. isJumping also blocks collecting and dropping in ItemCollector.
 */
using System;
using System.Linq;
using DG.Tweening;
using EazyTools.SoundManager;
using EasyButtons;
using UnityEngine;

[RequireComponent(typeof(ItemCollector))]
public class PlayerControl : Movement
{
    public float speed = 3;
    /// <summary>
    /// This factor gives the boosted running speed and also speeds up free movement outside a
    /// level.
    /// </summary>
    private const float speedUpRate = 1.8f;

    public PlayerManager manager;
    float originalSpeed;
    float runningSpeed;
    public bool isJumping = false;
    public Vector3 initialPosition;
    public Vector3 initialRotation;
    float originalScale;

    public Color boostColor = Color.white;
    public float boostTime = 1.5f;

    public Transform playerBody;
    public GameObject sand;
    public GameObject smoke;
    public GameObject playerPartNormal;
    public GameObject[] playerPartsWin;
    public GameObject[] playerPartsLose;

    ItemCollector collector;
    Rigidbody body;
    Material bodyMaterial;
    Material sandMaterial;
    Material smokeMaterial;
    Animator animator;
    ParticleSystem smokeParticle;
    FootStep footStep;
    SandControl sandControl;
    GameObject[] allSpecialPlayerParts;

    Vector3 inputAxis;
    GameObject eyesFighting;
    GameObject eyesNormal;

    /// <summary>
    /// Seconds of boost left. UpdateSpeed counts it down and DrawColor derives the tint from it.
    /// </summary>
    float speedUpRestTime;
    Sequence prevJumpSequence;
    /// <summary>
    /// When true, the current jump cannot be replaced by a non-exclusive one.
    /// </summary>
    bool prevIsExclusiveJump = false;

    [Button]
    void ResetTransform()
    {
        transform.position = initialPosition;
        transform.rotation = Quaternion.Euler(initialRotation);
    }

    void Awake()
    {
        collector = GetComponent<ItemCollector>();
        body = GetComponent<Rigidbody>();

        animator = playerBody.GetComponent<Animator>();


        // The inspector speed becomes the baseline. For example, a speed of 3 gives a runningSpeed
        // of 3 × 1.8 = 5.4.
        originalSpeed = speed;
        runningSpeed = originalSpeed * speedUpRate;
        originalScale = playerBody.localScale.x;
        smokeParticle = smoke.GetComponent<ParticleSystem>();
        // Requires a child named Cheese under playerBody. The .material calls create instances, so
        // tinting them affects only this player.
        bodyMaterial = playerBody.Find("Cheese").GetComponent<Renderer>().material;
        smokeMaterial = smokeParticle.GetComponent<ParticleSystemRenderer>().material;
        sandMaterial = sand.GetComponent<Renderer>().material;

        footStep = playerBody.GetComponent<FootStep>();
        sandControl = sand.GetComponent<SandControl>();

        // Lose parts come first, then win parts, so a single loop can hide every special part.
        allSpecialPlayerParts = new GameObject[playerPartsLose.Length + playerPartsWin.Length];
        playerPartsLose.CopyTo(allSpecialPlayerParts, 0);
        playerPartsWin.CopyTo(allSpecialPlayerParts, playerPartsLose.Length);

        smokeMaterial.color = boostColor;
    }

    // Reset the player state when the level starts
    public void ResetState()
    {
        speedUpRestTime = 0;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;

        // Input is read only while alive, but speed, animator and tint keep updating after death.
        if (!manager.health.isDied)
        {
            UpdateMove();
        }

        UpdateSpeed(deltaTime);
        UpdateAnimator(deltaTime);
        DrawColor();

    }

    void FixedUpdate()
    {
        // move with physics
        if (!manager.health.isDied && !isJumping && !manager.portalable.isTransmiting)
        {
            body.MovePosition(body.position + velocity * Time.fixedDeltaTime);
        }
    }

    void UpdateSpeed(float deltaTime)
    {
        // Returns early when no boost is pending and speed is already at the baseline. Death ends
        // the boost on this frame.
        if (speedUpRestTime <= 0 && speed == originalSpeed) return;
        if (manager.health.isDied) speedUpRestTime = 0;

        speedUpRestTime -= deltaTime;
        // For example, a 1.5 s boost counts down each frame, and once it reaches zero speed
        // returns to the baseline and the smoke stops.
        if (speedUpRestTime <= 0)
        {
            speed = originalSpeed;
            if (!smokeParticle.isStopped)
            {
                smokeParticle.Stop();
            }
        }
        else if (!smokeParticle.isPlaying)
        {
            smokeParticle.Play();
        }
    }

    /// <summary>
    /// Maps 0..1 to 0..1 with a slow start, so a ratio of 0.5 gives about 0.29.
    /// </summary>
    float CosEase(float ratio) => 1 - Mathf.Cos(Mathf.PI / 2 * ratio);
    void DrawColor()
    {
        // The rate is clamped to 1 while more than a third of boostTime remains. With a 1.5 s
        // boost the tint stays at full boostColor until the last 0.5 s, then fades to white.
        float rate = speedUpRestTime * 3 / boostTime;
        if (rate > 1) rate = 1;
        Color color = ColorHelper.Slerp(Color.white, boostColor, CosEase(rate));

        sandMaterial.color = color;
        bodyMaterial.color = color;

        footStep.hintColor = color;
    }


    void UpdateMove()
    {
        inputAxis = new Vector3(MappedInput.activeDevice.GetAxisRaw(MappedAxis.Horizontal), 0, MappedInput.activeDevice.GetAxisRaw(MappedAxis.Vertical));
        // Normalizing keeps diagonal input from being faster than straight input. Horizontal input
        // maps to x and vertical to z.
        velocity = inputAxis.normalized * speed;

        if (!GameManager.i.isInLevel)
        {
            // speed up in out of game mode
            velocity *= speedUpRate;
        }

        // With no input, the player keeps its last facing.
        if (inputAxis != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(inputAxis);
        }

        // Drop the item in your head
        if (MappedInput.activeDevice.GetButtonDown(MappedButton.X) || 
            MappedInput.activeDevice.GetAxisButtonDown(MappedAxis.DropHorizontal, AxisDirection.Positive) || 
            MappedInput.activeDevice.GetAxisButtonDown(MappedAxis.DropVertical, AxisDirection.Positive))
        {
            collector.Drop();
        }
    }

    // Update the play animation
    void UpdateAnimator(float deltaTime)
    {
        bool isInLevel = GameManager.i.isInLevel;
        bool isDied = manager.health.isDied;

        // Any speed at or above running speed counts as walking, even without movement. In a
        // level, slower movement counts only when velocity is non-zero. Outside a level, any
        // movement counts.
        bool isJustSpeedUp = !isDied && speed >= runningSpeed;

        bool isForceWalking = !isDied && (isInLevel ? (velocity.magnitude != 0 && speed < runningSpeed) : (velocity.magnitude != 0));

        animator.SetBool("isWalking", (isForceWalking || isJustSpeedUp) && !isDied && !isJumping && !manager.portalable.isTransmiting);
        if (speed >= runningSpeed)
        {
            // The walk clip plays 1.8 times faster while boosted.
            animator.SetFloat("speedFactor", speedUpRate);
        }
        else
        {
            animator.SetFloat("speedFactor", 1);
        }
    }

    /// <summary>
    /// Called by ItemCollector after a successful drop.
    /// </summary>
    public void Boost()
    {
        SpeedUp(boostTime);

        Exposion.Create(transform.position, ExposionType.PlayerBoost, transform: transform);
    }

    public void SpeedUp(float speedUpTime)
    {
        speedUpRestTime = speedUpTime;
        speed = runningSpeed;
    }

    /// <summary>
    /// Shows a random lose face, which OnJumpComplete later hides again. The device is captured so
    /// the 0.3 s vibration is stopped on the same device.
    /// </summary>
    public void PlayHitAnimation()
    {
        playerPartNormal.SetActive(false);
        foreach (GameObject go in allSpecialPlayerParts)
        {
            go.SetActive(false);
        }

        // randomChoose
        var willOpen = RandomUtils.RandomChoose(playerPartsLose);

        willOpen.SetActive(true);
        var device = MappedInput.activeDevice;

        // set vibration
        device.SetVibration(0.0f, 0.4f);
        StartCoroutine(Timer.Delay(0.3f, () =>
        {
            device.SetVibration(0, 0);
        }));
    }

    public void PlayDeathAnimation()
    {
        // The first camera shake plays at once. A second, stronger shake starts when the scale has
        // returned to one, followed by a horizontal shake of the player.
        Camera.main.DOShakePosition(0.3f, 0.3f, 10, 90);
        sandControl.EmitHittingSand();

        Exposion.Create(transform.position, ExposionType.PlayerHit);

        // left right shake
        DOTween.Sequence()
            .Append(transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f))
            .Append(transform.DOScale(Vector3.one, 0.3f)
            .OnComplete(() =>
            {
                Camera.main.DOShakePosition(0.4f, 0.4f, 15, 90);
            }))
            .Append(transform.DOShakePosition(1f, new Vector3(0.2f, 0f, 0.2f), 100, 90, false, true));
    }

    public void PlayEatingAnimation()
    {
        DOTween.Sequence()
            .Append(playerBody.DOScale(1.05f, 0.12f))
            .Append(playerBody.DOScale(originalScale, 0.08f));
    }

    public void PlayDropAnimation()
    {
    }

    /// <summary>
    /// Returns an empty sequence when a non-exclusive jump is requested during an exclusive one.
    /// Otherwise the previous jump is killed without completing, so its OnJumpComplete never runs
    /// and only this jump's landing resets the flags.
    /// </summary>
    public Sequence JumpTo(Vector3 targetPos, float duration = 1, Emotion emotion = Emotion.Default, bool isExclusive = false)
    {
        if (prevJumpSequence != null)
        {
            if (prevIsExclusiveJump && !isExclusive)
            {
                return DOTween.Sequence();
            }

            prevJumpSequence.Kill(false);
        }

        manager.portalable.StopPortal();
        isJumping = true;
        prevIsExclusiveJump = isExclusive;
        animator.SetTrigger("jump");
        // Animator playback scales inversely with duration, so a 0.5 s jump plays it at double
        // speed.
        animator.speed = 1 / duration;
        if (emotion != Emotion.Default)
        {
            playerPartNormal.SetActive(false);
            foreach (GameObject go in allSpecialPlayerParts)
            {
                go.SetActive(false);
            }

            if (emotion == Emotion.Lose)
            {
                RandomUtils.RandomChoose(playerPartsLose).SetActive(true);
            }
            else
            {
                RandomUtils.RandomChoose(playerPartsWin).SetActive(true);
            }
        }

        // The rigidbody is jumped once with a height of 1.5 to the target over the given duration.
        prevJumpSequence = body.DOJump(targetPos, 1.5f, 1, duration).AppendCallback(() =>
        {
            OnJumpComplete();
        });

        return prevJumpSequence;
    }

    void OnJumpComplete()
    {
        foreach (GameObject go in allSpecialPlayerParts)
        {
            go.SetActive(false);
        }
        SoundManager.PlaySound(ResourceCenter.i.jumpDrop, GlobalConfig.i.jumpDropVolume, transform: transform, playSynced: true);
        playerPartNormal.SetActive(true);
        sandControl.EmitHittingSand();
        // isJumping is cleared before CheckCollision, so the items it queues pass Collect's jump
        // check on the next Update.
        isJumping = false;
        animator.speed = 1f;
        manager.collector.CheckCollision();

        manager.portalable.ResumePortal();

        prevJumpSequence = null;
        prevIsExclusiveJump = false;
    }

}
