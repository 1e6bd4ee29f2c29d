/*
 * Moves the camera toward either a moving Movement target or a fixed point, keeping its own height
 * and a fixed rotation. When following a target it looks one unit ahead along the target's
 * velocity and clamps x to 0..180 and z to at least -3; a fixed point is not clamped. LateUpdate
 * snaps into place within 0.2 units and otherwise eases with SmoothDamp, storing the velocity in
 * the inherited field.
 */
using UnityEngine;

public class SmoothFollow : Movement
{
	public Vector3 offset;
    public float posY = 12;
	public Vector3 rotation = new Vector3(70, 0, 0);
	
	public Movement movementTarget;
	public Vector3 staticTarget;
	public bool shouldKeepStatic = true;
	private Quaternion rotationQuaternion;
	/// <summary>
	/// Following needs shouldKeepStatic off and a target set; otherwise the static point is used.
	/// </summary>
	bool shouldUseMovementTarget => !shouldKeepStatic && movementTarget != null;

	float previewDistance = 1;

	void Awake() {
		// The rotation is converted only once, so later changes to rotation do not reach
		// UpdateTransformImmediately.
		rotationQuaternion = Quaternion.Euler(rotation);
	}

	public void UpdateTransformImmediately () {
		if (shouldUseMovementTarget) { 
			transform.position = positionAtTarget(movementTarget.transform.position, true);
		} else {
			transform.position = positionAtTarget(staticTarget, false);
		}
		transform.rotation = rotationQuaternion;
    }
    
	/// <summary>
	/// The clamps apply before the offset is added, so the offset can push the result past them.
	/// For example, a target of (200, 5, -10) becomes (180, current y, -3) plus the offset.
	/// </summary>
	private Vector3 positionAtTarget(Vector3 target, bool shouldLimitXZ = true) {
		if (shouldLimitXZ) {
			target.z = Mathf.Max(- 3, target.z);
			target.x = Mathf.Min(180, Mathf.Max(0, target.x));
		}
		target.y = transform.position.y;
		target += offset;
        return target;
    }

	void LateUpdate() {
		// While following with no target set, the camera does not move.
		if (!shouldKeepStatic && movementTarget == null) {
			return;
		}

		Vector3 wantedPosition = staticTarget;

		if (!shouldKeepStatic) {
			wantedPosition = movementTarget.transform.position;
			var dir = movementTarget.velocity.normalized;
			wantedPosition += dir * previewDistance;
		}
        
        wantedPosition = positionAtTarget(wantedPosition, !shouldKeepStatic);

        // Damp the position
        var delta = wantedPosition - transform.position;
        var mag = delta.magnitude;
        
        if (mag < 0.2f) {
            transform.position = wantedPosition;
            // On a snap, velocity is set to the jump per second: 0.1 units over 0.02 s gives 5.
            velocity = delta / Time.deltaTime;
        } else {
            // The smoothing time is the distance divided by 8, capped at 0.3 s. A distance of 1.6
            // gives 0.2 s; a distance of 4 gives 0.3 s.
            transform.position = Vector3.SmoothDamp(transform.position, wantedPosition, ref velocity, Mathf.Min(mag / 8, 0.3f));
        }
    }
}
