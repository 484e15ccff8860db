/*
 * Makes this object follow another Transform by copying its local position, rotation and scale.
 * Each part is optional and has its own offset added. The copy runs every Update when
 * referOnUpdate is set, or on demand through Refer.
 */
using UnityEngine;

namespace Extra.UI
{
    public class TransformRefer : MonoBehaviour
    {
        public Transform targetTransform = null;
        public bool	referOnUpdate = true;
        public bool referPosition = true;
        public bool	referRotation = false;
        public bool referScale = false;

        public Vector3 offsetPosition = Vector3.zero;
        public Vector3 offsetRotation = Vector3.zero;
        public Vector3 offsetScale = Vector3.zero;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (referOnUpdate)
            {
                Refer();
            }
        }

        public void Refer()
        {
            if (targetTransform != null)
            {
                if (referPosition)
                {
                    // Local values are copied, so the match holds in each object's own parent
                    // space.
                    transform.localPosition = targetTransform.localPosition + offsetPosition;
                }
                if (referRotation)
                {
                    // Euler angles are added component-wise, e.g. target 0,90,0 with offset 0,0,45
                    // gives 0,90,45.
                    transform.localEulerAngles = targetTransform.localEulerAngles + offsetRotation;
                }
                if (referScale)
                {
                    // The scale offset is added, not multiplied: zero keeps the target's scale,
                    // and 0.5 on a scale of 1 gives 1.5.
                    transform.localScale = targetTransform.localScale + offsetScale;
                }
            }
        }
    }
}
