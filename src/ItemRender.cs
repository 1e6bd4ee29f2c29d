/*
 * Keeps one of three child bodies visible to match the Item's type. Start hides them all and shows
 * the current one, and Update swaps bodies whenever the type changes.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Item))]
public class ItemRender : MonoBehaviour
{
    private EnItemType currType;
    private Item item;
    private bool isGhost;
    
    public GameObject foodBody;
    public GameObject pesticideBody;
    public GameObject mixtureBody;

    // Use this for initialization
    void Start()
    {
        item = GetComponent<Item>();
        foodBody.SetActive(false);
        pesticideBody.SetActive(false);
        mixtureBody.SetActive(false);
        
        UpdateRender();
    }

    // Update is called once per frame
    void Update()
    {
        if (currType != item.ItemType)
        {
            UpdateRender();
        }

        if (isGhost != item.isGhost)
        {
            UpdateGhost();
        }
    }

    private void UpdateRender()
    {
        // The old body is hidden before the new one is shown, so when both types map to the
        // mixture body it ends up visible.
        GetBody(currType).SetActive(false);
        currType = item.ItemType;
        GetBody(currType).SetActive(true);
    }
    
    private void UpdateGhost()
    {
        isGhost = item.isGhost;
    }

    /// <summary>
    /// Food and Pesticide have their own bodies; every other type uses the mixture body.
    /// </summary>
    private GameObject GetBody(EnItemType type)
    {
        switch (type)
        {
            case EnItemType.Food:
                return foodBody;
            case EnItemType.Pesticide:
                return pesticideBody;
            default:
                return mixtureBody;
        }
    }

    public void TurnToGhost()
    {
        
    }
}
