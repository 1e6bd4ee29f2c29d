/*
 * Update picks a flat direction toward the current target and stores a velocity. FixedUpdate then
 * moves the Rigidbody by it, so steering happens per frame and motion per physics step. Whether
 * the pest may move comes from state on its PestManager, which ItemEater also sets. A collision
 * with the player in the pest's own room hits the player and starts eating them. SlowDown and
 * Breed are called from outside.
 */
using EazyTools.SoundManager;
using UnityEngine;

/// <summary>
/// Walks the pest toward forceFollow, else the nearest item holding food, else the player in its
/// room. Needs a Rigidbody.
/// </summary>
public class PestControl : Movement
{
    [HideInInspector]
    public PestManager manager;
    public float speed = 1.2f;
    public float slowSpeed = 0.4f;
    public float slowDownRestTime;
    public Vector3? forceFollow;

    Rigidbody body;
    bool wasEating;

    /// <summary>
    /// Blocks movement while the pest is inactive, while a mixture's effect is pending, or while it
    /// is eating.
    /// </summary>
    bool canMove => manager.isActive && !manager.isPreInactive && !manager.eater.isEating;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // SlowDown(2) gives two seconds at slowSpeed, counted down here each frame.
        if (slowDownRestTime > 0)
        {
            slowDownRestTime -= Time.deltaTime;
        }

        // A mixture's hit lands as its eating ends, so a pest that lived chases again.
        var isEating = manager.eater.isEating;
        if (wasEating && !isEating)
        {
            manager.isPreInactive = false;
        }
        wasEating = isEating;

        // Cleared first, so a pest that can't move or has no target stops instead of keeping last
        // frame's speed.
        velocity = Vector3.zero;
        if (!canMove)
        {
            return;
        }
        var target = FindTarget();
        if (!target.HasValue)
        {
            return;
        }
        var direction = target.Value - transform.position;
        // Flattened so the pest walks on the floor and never tilts toward a target above or below
        // it.
        direction.y = 0;
        // Within 0.05 units the pest stays put, which also keeps LookRotation away from a
        // near-zero vector.
        if (direction.magnitude < 0.05f)
        {
            return;
        }
        velocity = direction.normalized * (slowDownRestTime > 0 ? slowSpeed : speed);
        transform.rotation = Quaternion.LookRotation(direction);
    }

    void FixedUpdate()
    {
        if (canMove)
        {
            // Velocity is in units per second, so it is scaled by the fixed step.
            body.MovePosition(body.position + velocity * Time.fixedDeltaTime);
        }
    }

    Vector3? FindTarget()
    {
        if (forceFollow.HasValue)
        {
            return forceFollow;
        }

        Item nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (var item in manager.allItems)
        {
            // Skips destroyed or inactive items and items with no food left. allItems is the
            // room's list, shared through SetupLevel.
            if (item == null || !item.isActive || item.foodCount <= 0)
            {
                continue;
            }
            var distance = (item.transform.position - transform.position).magnitude;
            if (distance < nearestDistance)
            {
                nearest = item;
                nearestDistance = distance;
            }
        }
        if (nearest != null)
        {
            return nearest.transform.position;
        }

        var player = GameManager.i.playerManager;
        // A dead player, or a player in another room, gives no target, so the pest stands still.
        if (!player.health.isDied && GameManager.i.currentLevel == manager.level)
        {
            return player.transform.position;
        }
        return null;
    }

    void OnCollisionEnter(Collision other)
    {
        // Only an active pest in the room being played hurts the player.
        if (other.gameObject.tag == "Player" && manager.isActive && GameManager.i.currentLevel == manager.level)
        {
            GameManager.i.playerManager.OnHit();
            manager.eater.EatPlayer();
        }
    }

    public void SlowDown(float time)
    {
        slowDownRestTime = time;
    }

    /// <summary>
    /// A new pest appears half a unit away in a random direction, in the same room.
    /// </summary>
    public void Breed()
    {
        var level = manager.level;
        // The offset is added in the parent's local space, so a scaled or rotated parent changes
        // the world distance.
        var offset = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward * 0.5f;
        var pest = PestManager.Create(transform.localPosition + offset, transform.parent);
        // The new pest joins this room and its item list, and is enabled only if this pest is
        // active.
        level.AddNewPest(pest);
        pest.SetupLevel(level);
        if (manager.isActive)
        {
            pest.Enable();
        }

        Exposion.Create(transform.position, ExposionType.Love);
        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.pestHappys), GlobalConfig.i.pestHappyVolume, transform: transform);
    }
}
