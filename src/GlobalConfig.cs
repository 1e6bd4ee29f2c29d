using UnityEngine;

public class GlobalConfig : MonoBehaviour
{
    public static GlobalConfig i;

    public float playerTeleportVolume = 1;
    public float playerWinVolume = 1;
    public float playerGameOverVolume = 1;
    public float playerHitVolume = 1;
    public float playerPortalVolume = 1;
    public float jumpDropVolume = 1;
    public float itemDropVolume = 1;
    public float waterVolume = 1;
    public float dingVolume = 1;
    public float footStepVolume = 1;
    public float cardVolume = 1;
    public float pestHitVolume = 1;
    public float pestEatVolume = 1;
    public float pestHappyVolume = 1;
    public float portalAbsorbVolume = 1;
    public float portalSpitVolume = 1;

    /// <summary>
    /// p1's pests wake only when the player starts left of this X.
    /// </summary>
    public float gameStartPlayerX;
    /// <summary>
    /// Passing this X rebuilds the intro rooms p1 and p2.
    /// </summary>
    public float resetPreviewPlayerX;

    void Awake()
    {
        i = this;
    }
}
