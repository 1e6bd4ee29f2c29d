/*
 * Controls a door between rooms. Its level name is read and written through its DoorTrigger. It
 * derives points just outside and just inside the door from the side the door faces. As a back
 * door it hides the front body, front collider and trigger, and shows the back body and a thick
 * collider. OpenDoor removes the thick collider, spawns an effect in the door colour and
 * deactivates the door 0.1 s later.
 */
using UnityEngine;

public class DoorControl : MonoBehaviour
{
    public DoorTrigger doorTrigger;
    public GameObject doorBody;
    public GameObject doorCollider;
    public GameObject backDoorBody;
    public GameObject backDoorCollider;
    public GameObject doorThickCollider;
    public Color doorColor;
    public bool isBackDoor;
    public EdgeSide doorSide = EdgeSide.Left;
    public string level {
        get { return doorTrigger.level; }
        set { doorTrigger.level = value; }
    }

    /// <summary>
    /// Maps the door's edge to its outward world direction, with Top and Bottom using -z and +z. An
    /// undefined side yields zero, which makes doorOutside and doorInside both equal the door's
    /// position.
    /// </summary>
    Vector3 doorFrontNormal {
        get {
            switch (doorSide)
            {
                case EdgeSide.Left: return Vector3.left;
                case EdgeSide.Right: return Vector3.right;
                case EdgeSide.Top: return Vector3.back;
                case EdgeSide.Bottom: return Vector3.forward;
                default: return Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Outside lies 0.25 units along the normal and inside a full unit against it. For example, a
    /// Left door at (5,0,2) gives (4.75,0,2) outside and (6,0,2) inside.
    /// </summary>
    public Vector3 doorOutside => transform.position + doorFrontNormal * 0.25f;
    public Vector3 doorInside => transform.position - doorFrontNormal;

    public void SetAsBackDoor() {
        isBackDoor = true;
        doorBody.SetActive(false);
        doorCollider.SetActive(false);
        backDoorBody.SetActive(true);
        backDoorCollider.SetActive(true);
        doorTrigger.gameObject.SetActive(false);
        doorThickCollider.SetActive(true);

        var trickAnimator = GetComponent<TrickAnimation>();
        // A TrickAnimation must be on this object; its target is switched to the back body that is
        // now visible.
        trickAnimator.target = backDoorBody.transform;
    }

    public void OpenDoor() {

        doorThickCollider.SetActive(false);

        var pos = isBackDoor ? backDoorBody.transform.position : doorBody.transform.position;
        Exposion.Create(pos, ExposionType.PestBreed, color: doorColor, diameter: 0.6f);
        
        // The whole door object, including this component, is deactivated 0.1 s after the effect
        // is created.
        StartCoroutine(Timer.Delay(0.1f, () => {
            gameObject.SetActive(false);
        }));
    }

    public void OnLevelStarted() {
        doorThickCollider.SetActive(true);
    }

    public void OnLevelEnd() {
        doorThickCollider.SetActive(false);
    }
}
