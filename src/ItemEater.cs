/*
 * Lets a pest eat items it touches. A mixed item runs a timed eating routine and then hits the
 * pest's health with the item's attack points. A food-only item runs the routine and then calls
 * health.Eat(1), while a pesticide-only item only slows the pest. EatingFor sets isEating for its
 * duration, which blocks any further eating. Eaten items are marked isBeingEating and removed from
 * the manager's list at once, and ItemCollector skips items marked this way.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

// Used to eat the item the player throw away       
[RequireComponent(typeof(PestHealth))]
[RequireComponent(typeof(PestControl))]
public class ItemEater : MonoBehaviour
{
    [HideInInspector] public PestManager manager;
    public float eatingTime = 0.7f;
    public int mixtureHurt = 2;
    public bool isEating = false;

    PestHealth health;
    PestControl control;

    List<Item> touchingItems = new List<Item>();

    void Start()
    {
        health = GetComponent<PestHealth>();
        control = GetComponent<PestControl>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (!manager.isActive) return;
        Item item = other.GetComponent<Item>();
        if(item != null && item.isActive)
        {
            touchingItems.Add(item);
        }
    }

    void OnTriggerExit(Collider other)
    {
        Item item = other.GetComponent<Item>();
        if(item != null)
        {
            touchingItems.Remove(item);
        }
    }

    void Update()
    {
        if (!manager.isActive) return;

        // Unlike the player's collector, this list persists across frames, so an item that stays
        // in range is retried every frame until isEating clears. RemoveAll then drops entries for
        // items that were destroyed.
        foreach(Item item in touchingItems)
        {
            Eat(item);
        }

        touchingItems.RemoveAll((item) => item == null);
    }

    public void Eat(Item item)
    {
        // The type checks below are ordered so that an item holding both food and pesticide is
        // treated as a mixture first.
        if (item.isBeingEating || !item.isActive || isEating) return;

        if (item.foodCount > 0 && item.pesticideCount > 0)
        {
            item.isBeingEating = true;
            StartCoroutine(AddMixture(item));
        }
        else if (item.foodCount > 0)
        {
            item.isBeingEating = true;
            StartCoroutine(AddFood(item));
        }
        else if (item.pesticideCount > 0)
        {
            // Pesticide neither marks nor removes the item, so while the pest stays on it,
            // SlowDown(1.5f) is called again every frame.
            AddPesticide(item);
        }
    }

    public void EatPlayer()
    {
        StartCoroutine(EatingFor(0.5f));
    }

    IEnumerator AddFood(Item food)
    {
        manager.allItems.Remove(food);
        food.Ate();

        yield return EatingFor(eatingTime);

        health.Eat(1);      
    }

    void AddPesticide(Item pesticide)
    {
        control.SlowDown(1.5f);
    }

    IEnumerator AddMixture(Item item)
    {
        // The manager is flagged before the half-second wait, and the damage is applied only after
        // that wait.
        manager.isPreInactive = true;
        manager.allItems.Remove(item);
        item.Ate();

        yield return EatingFor(0.5f);

        health.Hit(item.AttackPt);      
    }

    /// <summary>
    /// Plays a white burst, an eating sound and a yaw shake, and holds isEating true for the given
    /// number of seconds. EatPlayer uses this routine with 0.5 s.
    /// </summary>
    public IEnumerator EatingFor(float time = 0.5f)
    {
        isEating = true;

        Exposion.Create(transform.position, ExposionType.PlayerHit, null, Color.white, 0.07f);

        // play sound
        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.pestEats), GlobalConfig.i.pestEatVolume, transform: transform, playSynced: true, forceReplay: true);
        
        // play animation
        transform.DOShakeRotation(0.4f, new Vector3(0, 30, 0), 20, 30);
        yield return new WaitForSeconds(time);
        isEating = false;
    }
}
