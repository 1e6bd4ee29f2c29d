/*
 * Pops a bubble open on a named content child and shrinks it shut. `Start` begins it at zero scale
 * with every child hidden.
 */
using UnityEngine;
using DG.Tweening;

public class SpeechBubble : MonoBehaviour
{
    public Transform contentParent;
    ChildrenSwitcher switcher;

    void Awake()
    {
        switcher = new ChildrenSwitcher(contentParent);
    }

    void Start()
    {
        transform.localScale = Vector3.zero;
        switcher.HideAll();
    }

    public void Show(string name)
    {
        gameObject.SetActive(true);
        switcher.Switch(name);
        // Killing running tweens stops a pending shrink from overriding the grow.
        transform.DOKill();
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        switcher.HideAll();
        transform.DOKill();
        transform.DOScale(0, 0.15f).OnComplete(() => { });
    }

}
