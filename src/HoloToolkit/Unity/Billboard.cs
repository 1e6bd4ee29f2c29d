using UnityEngine;
namespace HoloToolkit.Unity
{
    /// <summary>
    /// PivotAxis is used to define which axises will be locked when the 
    /// object is billboarded.
    /// </summary>
    public enum PivotAxis
    {
        /// <summary>
        /// Lock the Z axis
        /// </summary>
        XY,

        /// <summary>
        /// Lock the X and Z axes
        /// </summary>
        Y,

        /// <summary>
        /// Lock the Y and Z axes
        /// </summary>
        X,

        /// <summary>
        /// Lock the X and Y axes
        /// </summary>
        Z,

        /// <summary>
        /// Lock the Y axis
        /// </summary>
        XZ,

        /// <summary>
        /// Lock the X axis
        /// </summary>
        YZ,

        /// <summary>
        /// Do not lock any axis
        /// </summary>
        Free
    }

    /// <summary>
    /// Billboard is an object property that forces it to always face a target.
    /// If no target is specified, Main Camera will be used.
    /// Pivot Axis specifies the desired axis to rotate about.
    /// This is useful for UI elements that should always face the user.
    /// </summary>
    public class Billboard : MonoBehaviour
    {
        [Tooltip("Specifies the axis about which the object will rotate.")]
        [SerializeField]
        private PivotAxis pivotAxis;

        /// <summary>
        /// Gets or sets the axis about which the object will rotate.
        /// </summary>
        public PivotAxis PivotAxis
        {
            get { return pivotAxis; }
            set { pivotAxis = value; }
        }

        [Tooltip("Specifies the target we will orient to. If no target is specified, the main camera will be used.")]
        [SerializeField]
        private Transform targetTransform;

        /// <summary>
        /// Gets or sets the target for the object to face.
        /// </summary>
        public Transform TargetTransform
        {
            get { return targetTransform; }
            set { targetTransform = value; }
        }

        // Use this for initialization
        void OnEnable()
        {
            // Falls back to the main camera. Camera.main is null without a MainCamera-tagged
            // camera, and this line then throws.
            if (TargetTransform == null)
                TargetTransform = Camera.main.transform;

            // Aligns at once on enable so the first frame is not drawn with a stale rotation.
            Update();
        }

        // Update is called once per frame
        void Update()
        {
            // The target can still be cleared through the setter or be destroyed.
            if (TargetTransform == null)
                return;

            // Get a Vector that points from the object to the target.
            Vector3 directionToTarget = TargetTransform.position - transform.position;
            // The camera's up is the default. The axis-locked X, Y and XY modes use the object's
            // own up instead.
            Vector3 upVector = Camera.main.transform.up;

            // Adjust for the pivot axis.
            switch (PivotAxis)
            {
                case PivotAxis.X:
                    directionToTarget.x = 0.0f;
                    upVector = transform.up;
                    break;

                case PivotAxis.Y:
                    directionToTarget.y = 0.0f;
                    upVector = transform.up;
                    break;

                case PivotAxis.Z:
                    // Z mode keeps only the depth component, so the object turns only as the
                    // target moves along z.
                    directionToTarget.x = 0.0f;
                    directionToTarget.y = 0.0f;
                    break;

                case PivotAxis.XY:
                    upVector = transform.up;
                    break;

                case PivotAxis.XZ:
                    directionToTarget.x = 0.0f;
                    break;

                case PivotAxis.YZ:
                    directionToTarget.y = 0.0f;
                    break;

                case PivotAxis.Free:
                default:
                    // No changes needed.
                    break;
            }

            // If we are right on top of the target then we will remain stationary.
            // We need to check to see if the vector is zero here as a LookRotation can't be Vector3.zero.
            if (directionToTarget.sqrMagnitude < 0.001f)
            {
                return;
            }

            // Calculate and apply the rotation required to reorient the object
            transform.rotation = Quaternion.LookRotation(-directionToTarget, upVector);

        }
    }
}
