/*
 * Tracks how many food and pesticide units the player carries. Trigger callbacks queue touching
 * items, and Update runs them through Collect once per frame. Drop moves one unit of each carried
 * kind into a newly spawned item behind the player, registers it with the manager and boosts the
 * player. Both Collect and Drop publish a player action message, which CollectorRender uses to
 * animate the head model.
 */
using System.Collections.Generic;
using EazyTools.SoundManager;
using UniRx;
using UnityEngine;


public class ItemCollector : MonoBehaviour
{
    [HideInInspector] public PlayerManager manager;
    public Transform itemsParent;

    int foodCount;
    int pesticideCount;
    PlayerControl control;

    List<Item> touchingItems = new List<Item>();

    public int FoodCount { get => foodCount; }

    public int PesticideCount { get => pesticideCount; }

    /// <summary>
    /// Returns Mixture when both counts are positive, Food or Pesticide when only that count is,
    /// and null when both are zero.
    /// </summary>
    public EnItemType? HeadItem
    {
        get
        {
            if (foodCount > 0)
            {
                if (pesticideCount > 0)
                {
                    return EnItemType.Mixture;
                }

                return EnItemType.Food;
            }
            else if (pesticideCount > 0)
            {
                return EnItemType.Pesticide;
            }

            return null;
        }
    }

    void Awake()
    {
        control = GetComponent<PlayerControl>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (manager.health.isDied)
        {
            return;
        }

        Item item = other.GetComponent<Item>();
        if (item != null && item.isActive)
        {
            touchingItems.Add(item);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (manager.health.isDied)
        {
            return;
        }

        Item item = other.GetComponent<Item>();
        if (item != null && item.isActive)
        {
            touchingItems.Remove(item);
            // Drop sets stopCollecting on its new item so it is not collected at once. Leaving the
            // trigger clears the flag, so the item can be picked up after the player steps off and
            // back on.
            item.stopCollecting = false;
        }
    }

    void Update()
    {
        int collectedCount = 0;
        // The list is cleared every frame, so an item is tried only on the frame it entered or
        // after CheckCollision. An item refused then, for example during a jump, is not retried
        // until it enters again.
        foreach (Item item in touchingItems)
        {
            if (Collect(item))
            {
                collectedCount++;
            }
        }
        // One eating animation plays per frame, however many items were collected in it.
        if (collectedCount > 0)
        {
            manager.control.PlayEatingAnimation();
        }

        touchingItems.Clear();
    }

    // Reset the player's state when the level starts
    public void ResetState()
    {
        foodCount = 0;
        pesticideCount = 0;        
    }

    public bool Collect(Item item)
    {
        if (item.stopCollecting || item.isBeingEating || manager.control.isJumping || !item.isActive)
        {
            return false;
        }

        if (manager.health.isDied)
        {
            return false;
        }

        // The head type is captured before the counts change so listeners can compare the old and
        // new heads.
        var prevHeadItemType = HeadItem;
        foodCount += item.foodCount;
        pesticideCount += item.pesticideCount;

        manager.allItems.Remove(item);
        item.Collected();

        GlobalStream.i.playerActionStream.OnNext(new PlayerActionMessage()
        {
            isCollecting = true,
            itemType = item.ItemType,
            prevHeadItemType = prevHeadItemType
        });

        return true;
    }

    public bool Drop()
    {
        if (manager.health.isDied || manager.control.isJumping) return false;

        if (foodCount == 0 && pesticideCount == 0) return false;

        var dropPosition = transform.position - (transform.forward * 0.3f);

        // The drop is refused when an active item already lies within 0.1 units of the drop spot.
        foreach (Item i in manager.allItems)
        {
            if (i == null || !i.isActiveAndEnabled) continue;
            if ((i.transform.position - dropPosition).magnitude < 0.1f) return false;
        }

        control.PlayDropAnimation();

        SoundManager.PlaySound(RandomUtils.RandomChoose(ResourceCenter.i.itemDrops), GlobalConfig.i.itemDropVolume, transform: transform, playSynced: true, forceReplay: true);

        var itemGO = Instantiate(ResourceCenter.i.ItemPrefab, itemsParent, false);
        Item item = itemGO.GetComponent<Item>();
        item.stopCollecting = true;

        // The two checks are independent. With 2 food and 1 pesticide, the new item gets 1 food
        // and 1 pesticide and the player keeps 1 food.
        if (foodCount > 0)
        {
            item.foodCount++;
            foodCount--;
        }
        if (pesticideCount > 0)
        {
            item.pesticideCount++;
            pesticideCount--;
        }

        // A spot within 0.5 units of a food generator is pushed out along the line from that
        // generator to exactly 0.5 units. Only the first such generator is used.
        foreach (var foodGenerator in GameManager.i.currentLevel.foodGenerators)
        {
            var generatorPosition = foodGenerator.transform.position;
            var vectorToItem = dropPosition - generatorPosition;
            if (vectorToItem.magnitude < 0.5f)
            {
                dropPosition = generatorPosition + vectorToItem.normalized * 0.5f;
                break;
            }
        }

        itemGO.transform.position = dropPosition;
        manager.allItems.Add(item);
        item.Dropped();

        GlobalStream.i.playerActionStream.OnNext(new PlayerActionMessage()
        {
            isDropping = true,
            itemType = item.ItemType,
            prevHeadItemType = item.ItemType
        });

        control.Boost();
        return true;
    }

    /// <summary>
    /// Called from PlayerControl when a jump lands. It queues items on the Item layer that overlap
    /// a world-aligned 1-unit box around the player, and Update collects them on the next frame.
    /// </summary>
    public void CheckCollision()
    {
        Collider[] colliders = Physics.OverlapBox(transform.position,
        Vector3.one / 2, Quaternion.identity, LayerMask.GetMask("Item"));

        foreach (Collider collider in colliders)
        {
            touchingItems.Add(collider.GetComponent<Item>());
        }
    }
}
