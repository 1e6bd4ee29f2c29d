/*
 * Shows the player's collected items as a row of 3D item objects along the bottom right of a HUD
 * layer. Each frame it derives counts from the collector, with every food-pesticide pair counted
 * as a mixture. It diffs those counts against the previous frame's counts, then spawns, converts
 * or drops item objects to match and slides the row back into place. The three lists keep row
 * order as mixtures, then foods, then pesticides. The first item in that order is the head item,
 * which is shown raised, larger and spinning over a background. `Start` must run before `Update`,
 * because it sets up the collector, the layout and the background.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using DG.Tweening;

public class HUDItemsDisplay : MonoBehaviour
{
    ItemCollector collector;
    public float plainToCameraDistance = 8f;
    public float itemDistance = 1.4f;
    public float alignAnimDuration = 0.3f;
    public float dropAnimDuration = 0.3f;

    /// <summary>
    /// Counts from the last frame. `Update` diffs against these, so any items held at start animate
    /// in on the first frame.
    /// </summary>
    ItemCounts prevCounts = new ItemCounts(0, 0, 0);
    /// <summary>
    /// Total number of HUD items shown. New foods and pesticides are placed at this slot, which is
    /// the end of the row.
    /// </summary>
    int displayCount;
    /// <summary>
    /// Each list is oldest first, and conversions and drops take from the front.
    /// </summary>
    List<Item> mixtures = new List<Item>();
    List<Item> foods = new List<Item>();
    List<Item> pesticides = new List<Item>();
    ItemHUDBg itemHUDBg;

    int screenWidth;
    int screenHeight;
    Vector3 rightBottom;
    Vector3 bottom;
    float headY;
    /// <summary>
    /// Scale the head item grows to. `MixWith` also uses it as the resting scale for slot 0.
    /// </summary>
    float headScale = 1.4f;

    void Start()
    {
        collector = GameManager.i.playerManager.collector;

        screenWidth = Screen.width;
        screenHeight = Screen.height;
        
        // Worked example with the default 8 on a 16:9 screen: z ≈ 4.62 and x ≈ 8.21. That puts
        // `bottom` at y ≈ -3.62 and the first slot at x ≈ 6.91.
        var z = plainToCameraDistance / 1.732f;
        var x = z * screenWidth / screenHeight;
        bottom = new Vector3(0, -(z - 1), plainToCameraDistance);
        rightBottom = bottom;
        rightBottom.x = x - 1.3f;
        // The head item rises 0.2 above the row to this height, and the background sits there at
        // the first slot.
        headY = bottom.y + 0.2f;

        itemHUDBg = Instantiate(ResourceCenter.i.ItemHudBgPrefab).GetComponent<ItemHUDBg>();
        itemHUDBg.transform.parent = transform;
        itemHUDBg.transform.localPosition = new Vector3(rightBottom.x, headY, rightBottom.z);
    }

    ItemCounts GetCounts()
    {
        // Each pair becomes one mixture, and only the surplus stays as food or pesticide. For
        // example, 3 food and 1 pesticide give 1 mixture, 2 food and 0 pesticide.
        var fc = collector.FoodCount;
        var pc = collector.PesticideCount;
        var mc = Mathf.Min(fc, pc);
        fc -= mc;
        pc -= mc;
        return new ItemCounts(fc, pc, mc);
    }

    float GetX(int index)
    {
        // Slot 0 is at `rightBottom.x`. Each later slot is `itemDistance` further left, plus an
        // extra 0.2 gap after the head. With the values above the slots are 6.91, 5.31, 3.91 and
        // so on.
        return rightBottom.x - itemDistance * index - (index == 0 ? 0 : 0.2f);
    }

    void Update()
    {
        var counts = GetCounts();
        var mixtureChange = counts.mixture - prevCounts.mixture;
        var foodChange = counts.food - prevCounts.food;
        var pesticideChange = counts.pesticide - prevCounts.pesticide;
        // Example: holding 1 food and picking up a pesticide moves the counts (food, pesticide,
        // mixture) from (1,0,0) to (0,0,1). `mixtureChange` 1 with `foodChange` -1 gives
        // `mixFoodByPesticideCount` 1. The consume-food count stays 0 because the mixture count
        // rose.
        var consumeMixtureCount = mixtureChange < 0 ? -mixtureChange : 0;
        // A mixture rising while food and pesticide stay unchanged means both halves arrived
        // together, so a fresh mixture is spawned rather than an old item converted.
        var mixFoodCount = mixtureChange > 0 && pesticideChange == 0 && foodChange == 0 ? mixtureChange : 0;
        var mixFoodByPesticideCount = mixtureChange > 0 && foodChange < 0 ? mixtureChange : 0;
        var mixPesticideCount = mixtureChange > 0 && pesticideChange < 0 ? mixtureChange : 0;
        var addFoodCount = foodChange > 0 ? foodChange : 0;
        var addPesticideCount = pesticideChange > 0 ? pesticideChange : 0;
        var consumeFoodCount = foodChange < 0 && mixtureChange <= 0 ? -foodChange : 0;
        var consumePesticideCount = pesticideChange < 0 && mixtureChange <= 0 ? -pesticideChange : 0;

        if (mixFoodCount > 0)
        {
            for (int i = 0; i < mixFoodCount; i++)
            {
                // Placed at the end of the mixtures, inside the row. The realign step below then
                // moves the foods and pesticides one slot along.
                AddItem(EnItemType.Mixture, mixtures.Count);
                displayCount++;
            }
        }
        if (addFoodCount > 0)
        {
            for (int i = 0; i < addFoodCount; i++)
            {
                AddItem(EnItemType.Food, displayCount);
                displayCount++;
            }
        }
        if (addPesticideCount > 0)
        {
            for (int i = 0; i < addPesticideCount; i++)
            {
                AddItem(EnItemType.Pesticide, displayCount);
                displayCount++;
            }
        }
        if (mixFoodByPesticideCount > 0)
        {
            // Foods sit right after the mixtures, so converting the oldest ones in place keeps the
            // row order before they move into the mixtures list.
            for (int i = 0; i < mixFoodByPesticideCount; i++)
            {
                MixWith(foods[i], EnItemType.Pesticide, mixtures.Count + i);
            }
            mixtures.AddRange(foods.GetRange(0, mixFoodByPesticideCount));
            foods.RemoveRange(0, mixFoodByPesticideCount);
        }
        if (mixPesticideCount > 0)
        {
            for (int i = 0; i < mixPesticideCount; i++)
            {
                MixWith(pesticides[i], EnItemType.Food, mixtures.Count + i);
            }
            mixtures.AddRange(pesticides.GetRange(0, mixPesticideCount));
            pesticides.RemoveRange(0, mixPesticideCount);
        }
        if (consumeMixtureCount > 0)
        {
            // Drops take the oldest items of the list, and `displayCount` shrinks with each one.
            for (int i = 0; i < consumeMixtureCount; i++)
            {
                DropItem(mixtures[i]);
                displayCount--;
            }
            mixtures.RemoveRange(0, consumeMixtureCount);
        }
        if (consumeFoodCount > 0)
        {
            for (int i = 0; i < consumeFoodCount; i++)
            {
                DropItem(foods[i]);
                displayCount--;
            }
            foods.RemoveRange(0, consumeFoodCount);
        }
        if (consumePesticideCount > 0)
        {
            for (int i = 0; i < consumePesticideCount; i++)
            {
                DropItem(pesticides[i]);
                displayCount--;
            }
            pesticides.RemoveRange(0, consumePesticideCount);
        }

        // After mixtures are dropped, the remaining mixtures slide back to slots 0 onward.
        if (consumeMixtureCount != 0)
        {
            int i = 0;
            foreach (var item in mixtures)
            {
                item.transform.DOLocalMoveX(GetX(i), alignAnimDuration);
                i++;
            }
        }
        // Foods and pesticides are re-slotted after the mixtures when items were dropped or a new
        // mixture was inserted ahead of them.
        if (consumeMixtureCount + consumeFoodCount + consumePesticideCount - mixFoodCount != 0)
        {
            var allConsumableList = new List<Item>();
            allConsumableList.AddRange(foods);
            allConsumableList.AddRange(pesticides);
            int i = mixtures.Count;
            foreach (var item in allConsumableList)
            {
                item.transform.DOLocalMoveX(GetX(i), alignAnimDuration);
                i++;
            }
        }

        var deltaTime = Time.deltaTime;
        UpdateHeadItem(deltaTime);

        // Kept for the next frame's diff.
        prevCounts = counts;
    }

    Item AddItem(EnItemType itemType, int beforeCount)
    {
        var item = Instantiate(ResourceCenter.i.ItemPrefab).GetComponent<Item>();
        item.SetupAs(itemType);
        // `ItemHUD` carries the `isAnimatingScale` flag that `MixWith` and `UpdateHeadItem` share.
        item.gameObject.AddComponent<ItemHUD>();
        item.DisableShadow();
        item.trickAnimation.stopAnimation = true;
        item.transform.parent = transform;
        item.transform.localPosition = bottom + new Vector3(GetX(beforeCount), 0, 0);
        // `From()` starts the item one unit below its slot so that it rises into place.
        item.transform.DOLocalMoveY(item.transform.localPosition.y - 1, dropAnimDuration).From().SetEase(Ease.OutQuad);

        switch (itemType)
        {
            case EnItemType.Food:
                foods.Add(item);
                break;
            case EnItemType.Pesticide:
                pesticides.Add(item);
                break;
            case EnItemType.Mixture:
                mixtures.Add(item);
                break;
        }

        return item;
    }

    void MixWith(Item item, EnItemType otherType, int index)
    {
        var itemHUD = item.GetComponent<ItemHUD>();
        // While this flag is set, `UpdateHeadItem` leaves the item's scale to the sequence.
        itemHUD.isAnimatingScale = true;
        var scale = index == 0 ? headScale: 1f;
        var highScale = scale + 0.5f;
        var sequence = DOTween.Sequence();
        // The item swells 0.5 above its resting scale and switches to the mixture look at the
        // peak. It then shrinks back and the flag is cleared, 0.3 s in all.
        sequence.Append(item.transform.DOScale(Vector3.one * highScale, 0.18f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            item.SetupAsMixture();
        }));
        sequence.Append(item.transform.DOScale(Vector3.one * scale, 0.12f));
        sequence.AppendCallback(() =>
        {
            itemHUD.isAnimatingScale = false;
        });
    }

    void DropItem(Item i)
    {
        var t = i.transform;
        // The item sinks one unit and is then destroyed. Callers remove it from its list, so the
        // row no longer tracks it.
        t.DOLocalMoveY(t.localPosition.y - 1, dropAnimDuration).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            Destroy(t.gameObject);
        });
    }

    void UpdateHeadItem(float deltaTime)
    {
        // The head is the first item in row order: the first mixture, else the first food, else
        // the first pesticide.
        Item item = null;
        if (mixtures.Count > 0)
        {
            item = mixtures[0];
        }
        else if (foods.Count > 0)
        {
            item = foods[0];
        }
        else if (pesticides.Count > 0)
        {
            item = pesticides[0];
        }

        if (item != null)
        {
            var t = item.transform;
            // The head spins at 200 degrees per second. It rises and grows at 1 unit per second,
            // capped at `headY` and `headScale`.
            t.Rotate(Vector3.up, deltaTime * 200, Space.Self);
            var scale = t.localScale;

            var localPosition = t.localPosition;
            localPosition.y = Mathf.Min(t.localPosition.y + deltaTime * 1f, headY);
            t.localPosition = localPosition;

            var itemHUD = t.GetComponent<ItemHUD>();
            if (!itemHUD.isAnimatingScale)
            {
                scale = Vector3.one * (Mathf.Min(scale.x + deltaTime * 1f, headScale));
                t.localScale = scale;
            }

            // The background follows whichever item is currently the head.
            itemHUDBg.item = item;
        }
    }

    void UpdateScale(float deltaTime)
    {
        var allItemList = new List<Item>();
        allItemList.AddRange(mixtures);
        allItemList.AddRange(foods);
        allItemList.AddRange(pesticides);
        foreach (var item in allItemList)
        {
            var z = (rightBottom.x - item.transform.localPosition.x) / itemDistance;
            item.transform.localScale = Vector3.one * Mathf.Max(0, 1.6f - z * 0.2f);
        }
    }

}
