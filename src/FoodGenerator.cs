/*
 * Produces food items one at a time on a timer once enabled. Each frame, while the generator is
 * active and holds no current food, Update does three things: it tints and raises a progress bar
 * by the elapsed share of productionInternal, it counts down to the next spawn, and at random
 * intervals it plays a squash tween. When the timer runs out, GenerateNewFood plays a sound and
 * spawns an item that hops out of the generator. It adds that item to the shared allItems list and
 * keeps it as currentFood, which halts production until Unity's null check reports that item
 * destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using EazyTools.SoundManager;
using UnityEngine;

public class FoodGenerator : MonoBehaviour
{
    public bool isActive;
    private Item currentFood;
    public List<Item> allItems;
    public Transform foodParent;
    public Transform progress;
    public Color[] progressColor;
    public float productionInternal = 5f;
    public float progressMaxY = 0.4f;
    private Material progressMaterial;

    private float genRestTime;
    private float trickAnimationRestTime;

    void Awake()
    {
        // Reading .material gives this renderer its own material instance, so tinting it does not
        // recolour other objects that share the asset.
        progressMaterial = progress.GetComponent<Renderer>().material;
    }

    // Start is called before the first frame update
    void Start()
    {
        genRestTime = productionInternal;
        // The first squash comes 2 to 4 seconds after start, and later ones every 1 to 3 seconds.
        trickAnimationRestTime = Random.Range(2f, 4f);
        progressMaterial.color = progressColor[0];
    }


    // Update is called once per frame
    void Update()
    {
        // Exit conditions.
        if (!isActive || currentFood != null) {
            return;
        }

        progressMaterial.color = ColorHelper.Slerp(progressColor[1], progressColor[0], Mathf.Max(0f, genRestTime / productionInternal));
        UpdateGen();
        UpdateAnimation();
    }

    void UpdateGen() {
        genRestTime -= Time.deltaTime;
        if (genRestTime <= 0f) {
            // The timer is reset before spawning, and the bar then drops back to its base.
            genRestTime = productionInternal;
            GenerateNewFood();
            progress.localPosition = Vector3.zero;
        }
        else {
            // Bar height is the elapsed fraction times progressMaxY. With an interval of 5 and 2 s
            // left, y = 0.4 × (1 − 2/5) = 0.24.
            progress.localPosition = new Vector3(0f, progressMaxY * (1f - genRestTime / productionInternal), 0f);
        }
    }

    void UpdateAnimation() {
        var dt = Time.deltaTime;
        trickAnimationRestTime -= dt;
        if (trickAnimationRestTime <= 0f) {
            trickAnimationRestTime = Random.Range(1f, 3f);
            // The scale stretches to 0.9/1.2/0.9 in 0.2 s, then springs back to 1 in 0.1 s.
            DOTween.Sequence()
                   .Append(transform.DOScale(new Vector3(0.9f, 1.2f, 0.9f), 0.2f))
                   .Append(transform.DOScale(Vector3.one, 0.1f));
        }
    }

    /// <summary>
    /// Stores the caller's list itself rather than a copy, and leaves the generator off until
    /// Enable is called.
    /// </summary>
    public void Setup(List<Item> _allItems) {
        allItems = _allItems;
        isActive = false;
    }

    public void Enable() {
        isActive = true;
    }

    public void Disable() {
        isActive = false;
    }

    private void GenerateNewFood() {
        SoundManager.PlaySound(
            ResourceCenter.i.ding,
            GlobalConfig.i.dingVolume,
            false,
            transform,
            true,
            false,
            false
        );
        var foodObj = Instantiate(ResourceCenter.i.ItemPrefab, foodParent, false);
        var food = foodObj.transform;
        // Food starts below the floor at y −0.3 under the generator and makes one jump of power 1
        // up to y 0.1 over 0.5 s.
        food.position = new Vector3(transform.position.x, - 0.3f, transform.position.z);
        food.DOJump(new Vector3(transform.position.x, 0.1f, transform.position.z), 1, 1, 0.5f);

        // After 0.35 s, near the end of the hop, five 0.08 s rotations wobble the item to random
        // positive and negative angles and end at zero rotation.
        DOTween.Sequence().PrependInterval(0.35f)
               .Append(food.DORotate(new Vector3(Random.Range(0, 5), Random.Range(0, 5), Random.Range(0, 30)), 0.08f))
               .Append(food.DORotate(new Vector3(Random.Range(-5, 0), Random.Range(-5, 0), Random.Range(-30, 0)), 0.08f))
               .Append(food.DORotate(new Vector3(Random.Range(0, 5), Random.Range(0, 5), Random.Range(0, 30)), 0.08f))
               .Append(food.DORotate(new Vector3(Random.Range(-5, 0), Random.Range(-5, 0), Random.Range(-30, 0)), 0.08f))
               .Append(food.DORotate(Vector3.zero, 0.08f));
        Exposion.Create(transform.position, ExposionType.PlayerHit, color: ResourceCenter.i.FoodColor);
        var item = foodObj.GetComponent<Item>();
        item.SetupAsFood();
        item.Produced();
        // Because allItems is the list passed to Setup, the caller's list gains the new item.
        allItems.Add(item);
        currentFood = item;
    }
}
