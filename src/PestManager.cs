using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hub of a pest: wires its components together and holds its room and active state.
/// </summary>
public class PestManager : MonoBehaviour
{
    [HideInInspector]
    public PestControl control;
    [HideInInspector]
    public ItemEater eater;
    [HideInInspector]
    public PestHealth health;
    [HideInInspector]
    public LevelManager level;
    [HideInInspector]
    public List<Item> allItems;

    public bool isActive;
    /// <summary>
    /// Set by ItemEater when a mixture is being eaten; PestControl clears it once the eating ends.
    /// </summary>
    public bool isPreInactive;

    public static PestManager Create(Vector3 localPosition, Transform parent)
    {
        var go = Instantiate(ResourceCenter.i.PestPrefab, parent, false);
        go.transform.localPosition = localPosition;
        return go.GetComponent<PestManager>();
    }

    void Awake()
    {
        control = GetComponent<PestControl>();
        eater = GetComponent<ItemEater>();
        health = GetComponent<PestHealth>();

        control.manager = this;
        eater.manager = this;
        health.manager = this;
    }

    public void SetupLevel(LevelManager level)
    {
        this.level = level;
        allItems = level.allItems;
    }

    /// <summary>
    /// A dead pest stays inactive until its room is rebuilt.
    /// </summary>
    public void Enable()
    {
        if (!health.Died)
        {
            isActive = true;
        }
    }

    public void Disable()
    {
        isActive = false;
    }

    public void Die()
    {
        Disable();
    }
}
