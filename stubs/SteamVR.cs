// Stand-in for SteamVR (Valve.VR): the camera rig's head and the one input action that H3VR's hand reads.
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Camera : MonoBehaviour
    {
        public Transform head;
    }

    public class SteamVR_Action_Single
    {
        public float axis;
    }
}
