using UnityEngine;

/// <summary>
/// Shows one child of a parent by name and hides its siblings.
/// </summary>
public class ChildrenSwitcher
{
    Transform parent;

    public ChildrenSwitcher(Transform parent)
    {
        this.parent = parent;
    }

    public void Switch(string name)
    {
        for (int c = 0; c < parent.childCount; c++)
        {
            var child = parent.GetChild(c);
            child.gameObject.SetActive(child.name == name);
        }
    }

    public void HideAll()
    {
        Switch(null);
    }
}
