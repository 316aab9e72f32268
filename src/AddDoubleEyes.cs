/*
 * Places two objects on either side of the SteamVR camera head, half the interpupillary distance
 * from it, and exposes their transforms. Start finds the camera, reuses or creates the eye
 * objects, computes the offset, then positions and parents them. Update copies the transforms into
 * the public properties, so these read null until the first Update runs.
 */
using UnityEngine;
using Valve.VR;

namespace DestinyScript
{
    public class AddDoubleEyes : MonoBehaviour
    {
        SteamVR_Camera camera;

        Vector3 eyePositionL;
        Vector3 eyePositionR;

        private float eyeDistance;
        private GameObject eyeL;
        private GameObject eyeR;

        public Transform eyeL_Tr { get; private set; }
        public Transform eyeR_Tr { get; private set; }

        void Awake()
        {
        }
        void Start()
        {
            camera = FindObjectOfType<SteamVR_Camera>();
            // Children already under the head with these names are reused rather than duplicated.
            if(camera.head.transform.Find("synoZoCamEyeL") != null && camera.head.transform.Find("synoZoCamEyeR") != null)
            {
                eyeL = camera.head.transform.Find("synoZoCamEyeL").gameObject;
                eyeR = camera.head.transform.Find("synoZoCamEyeR").gameObject;
            }
            else
            {
                eyeL = new GameObject("synoZoCamEyeL");
                eyeR = new GameObject("synoZoCamEyeR");
            }
            // For example, a value of 64 gives 64 / 1000 / 2 = 0.032 units per side.
            eyeDistance = (Destiny_BepInEx.interpupillaryDistanceValue / 1000f) / 2f;
            EyesSetting();
        }

        void EyesSetting()
        {
            // World positions are set before SetParent, which keeps world position by default, so
            // the offsets survive parenting.
            eyePositionL = camera.head.position + -camera.head.right.normalized * eyeDistance;
            eyePositionR = camera.head.position + camera.head.right.normalized * eyeDistance;

            eyeL.transform.position = eyePositionL;
            eyeR.transform.position = eyePositionR;

            eyeR.transform.SetParent(camera.head);
            eyeL.transform.SetParent(camera.head);
        }

        void Update()
        {
            eyeL_Tr = eyeL.transform;
            eyeR_Tr = eyeR.transform;
        }
    }
}
