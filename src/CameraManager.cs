/*
 * Moves the camera between a fixed title-screen pose and gameplay following. Awake registers the
 * static instance and puts the camera in the title pose. Start points SmoothFollow at the player's
 * control but leaves it disabled. Update waits until the player has left its startup spot and
 * passed x = -6, then calls MoveToNormal to tween into the follow pose and enable SmoothFollow.
 * FocusOnLevel and FocusOnPlayer switch SmoothFollow between a level's fixed position and the
 * player.
 */
using DG.Tweening;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public PlayerManager player;
    public bool following;

    SmoothFollow smoothFollow;
    public static CameraManager i;
    public Vector3 initialPosition;
    public Vector3 initialRotation;
    public bool IsAtMainMenu => !isNormalPosition;
    bool isNormalPosition;

    Vector3 startupPlayerPosition;

    void Awake()
    {
        i = this;
        MoveToTitle();
    }

    void Start() {
        player = GameManager.i.playerManager;
        startupPlayerPosition = player.transform.position;
        smoothFollow = GetComponent<SmoothFollow>();
        smoothFollow.movementTarget = player.control;
        smoothFollow.shouldKeepStatic = false;
        smoothFollow.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The first check ignores frames before the player has moved at all; the second waits
        // until it is past x = -6.
        if (!isNormalPosition && startupPlayerPosition != player.transform.position) {
            if (player.transform.position.x > -6) {
                MoveToNormal();
            }
        }
    }

    public void MoveToNormal() {
        // SmoothFollow keeps whatever height the camera already has, so this tween sets the height
        // while SmoothFollow moves x and z.
        transform.DOMoveY(smoothFollow.posY, 1.5f);
        transform.DORotate(smoothFollow.rotation, 0.5f);
        smoothFollow.enabled = true;
        isNormalPosition = true;
    }

    public void MoveToTitle() {
        isNormalPosition = false;
        ResetTransform();
    }

    [EasyButtons.Button]
    void ResetTransform() {
        // On screens 4:3 or narrower in play mode, the title pose's z is set to -9.08. This writes
        // into initialPosition, so the change carries into later resets.
        if (Application.isPlaying && Camera.main.aspect <= 4f/3f) {
            initialPosition.z = -9.08f;
        }
        transform.position = initialPosition;
        transform.rotation = Quaternion.Euler(initialRotation);
    }

    public void FocusOnLevel(LevelManager level) {
        smoothFollow.staticTarget = level.transform.position;
        smoothFollow.shouldKeepStatic = true;
    }

    public void FocusOnPlayer() {
        smoothFollow.shouldKeepStatic = false;
    }
}
