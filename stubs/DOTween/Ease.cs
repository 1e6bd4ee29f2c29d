// Stand-in for DOTween's Ease (DG.Tweening): the easing curves src/ picks.
namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutBack }
}
