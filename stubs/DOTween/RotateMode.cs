// Stand-in for DOTween's RotateMode (DG.Tweening): rotate to an angle, or add angles around the local axes.
namespace DG.Tweening
{
    public enum RotateMode { Fast, LocalAxisAdd }
}
