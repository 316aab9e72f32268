// Stand-in for H3VR (FistVR): the player body and a controller hand, its display models and its input,
// all set by the host (example or test) as the game would set them from the VR controller.
using UnityEngine;
using Valve.VR;

namespace FistVR
{
    public enum ControlMode { Vive, Oculus, Index }

    public class FVRPlayerBody : MonoBehaviour { }

    public struct HandInput
    {
        public float FingerCurl_Index, FingerCurl_Middle, FingerCurl_Ring, FingerCurl_Pinky, FingerCurl_Thumb;
        public float TriggerFloat;
        public bool GripPressed, AXButtonPressed, BYButtonPressed;
        public Vector2 Secondary2AxisInputAxes;
    }

    public class FVRViveHand : MonoBehaviour
    {
        public GameObject Display_Controller_Vive, Display_Controller_Touch, Display_Controller_Index, Display_Controller_WMR;
        public ControlMode CMode;
        public HandInput Input;
        public SteamVR_Action_Single Grip_Squeeze = new SteamVR_Action_Single();
    }
}
