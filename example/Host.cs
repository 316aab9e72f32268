// The example: plays the hosts' part for the mod. BepInEx loads the plug-in, the game (H3VR on SteamVR) holds
// the camera rig, the player body and the controller input, the Unity editor runs the hand's context-menu
// commands, and Unity runs the frames. Usage: dotnet run --project example -- [Index|Oculus|Vive] [input 0..1]
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DestinyScript;
using FistVR;
using UnityEngine;
using Valve.VR;

public static class Host
{
    public static readonly string[] FingerNames = { "Thumb", "Index", "Middle", "Ring", "Pinky" };

    // The game: a SteamVR camera rig whose head stands at a position, turned a quarter about the vertical axis.
    public static Transform BuildHead()
    {
        GameObject rig = new GameObject("[CameraRig]");
        Transform head = new GameObject("Camera (head)").transform;
        head.SetParent(rig.transform);
        head.position = new Vector3(1f, 1.7f, 2f);
        head.rotation = Quaternion.Euler(0, 90, 0);
        rig.AddComponent<SteamVR_Camera>().head = head;
        return head;
    }

    // BepInEx: a manager object with the plug-in and its Awake; then Unity's frames.
    public static AddDoubleEyes StartPlugin()
    {
        GameObject manager = new GameObject("BepInEx_Manager");
        manager.AddComponent<Destiny_BepInEx>();
        foreach (string message in new[] { "Awake", "Start", "Update", "LateUpdate" })
            manager.SendMessage(message);
        return manager.GetComponent<AddDoubleEyes>();
    }

    // The hand model: five fingers, each a root bone, two more bones and an empty tip.
    public static SynoZo_FingerTracking BuildHand()
    {
        GameObject hand = new GameObject("Hand");
        SynoZo_FingerTracking tracking = hand.AddComponent<SynoZo_FingerTracking>();
        tracking._fingers = new Transform[5];
        tracking._fingerTips = new Transform[5];
        for (int f = 0; f < 5; f++)
        {
            Transform parent = hand.transform;
            for (int b = 0; b < 4; b++)
            {
                Transform bone = new GameObject(FingerNames[f] + (b < 3 ? b.ToString() : "Tip")).transform;
                bone.SetParent(parent);
                bone.localPosition = new Vector3(b == 0 ? 0.02f * f : 0, 0, 0.03f);
                parent = bone;
            }
            tracking._fingers[f] = hand.transform.GetChild(f);
            tracking._fingerTips[f] = parent;
        }
        return tracking;
    }

    // The bones of one finger, root first, tip left out.
    public static Transform[] Bones(SynoZo_FingerTracking hand, int finger)
    {
        Transform bone = hand._fingers[finger];
        return new[] { bone, bone.GetChild(0), bone.GetChild(0).GetChild(0) };
    }

    public static void Bend(SynoZo_FingerTracking hand, float degrees)
    {
        for (int f = 0; f < 5; f++)
            foreach (Transform bone in Bones(hand, f))
                bone.localRotation = Quaternion.Euler(degrees, 0, 0);
    }

    // The editor: runs a context-menu command of the component by its menu name.
    public static void Menu(MonoBehaviour component, string item)
    {
        component.GetType().GetMethods().First(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item).Invoke(component, null);
    }

    // The editor: the open pose recorded, the bones bent 60 degrees, the closed pose recorded.
    public static SynoZo_FingerTracking RecordPoses()
    {
        SynoZo_FingerTracking hand = BuildHand();
        Menu(hand, "Set Open Hand Pos");
        Bend(hand, 60);
        Menu(hand, "Set Close Hand Pos");
        return hand;
    }

    // Then saved, the bones put back open, the lists cleared, as Unity keeps only the saved arrays.
    public static SynoZo_FingerTracking RecordHand()
    {
        SynoZo_FingerTracking hand = RecordPoses();
        Menu(hand, "Save Value");
        Menu(hand, "Preview OpenHand_Pos");
        Menu(hand, "Clear hand_Pos");
        return hand;
    }

    // The game: the player body with both controllers and their display models, in one controller mode.
    public static FVRViveHand[] BuildPlayerBody(ControlMode mode)
    {
        GameObject body = new GameObject("[FVRPlayerBody]");
        body.AddComponent<FVRPlayerBody>();
        return new[] { "Controller (left)", "Controller (right)" }.Select(name =>
        {
            GameObject controller = new GameObject(name);
            controller.transform.SetParent(body.transform);
            FVRViveHand hand = controller.AddComponent<FVRViveHand>();
            hand.CMode = mode;
            hand.Display_Controller_Vive = new GameObject("Vive");
            hand.Display_Controller_Touch = new GameObject("Touch");
            hand.Display_Controller_Index = new GameObject("Index");
            hand.Display_Controller_WMR = new GameObject("WMR");
            return hand;
        }).ToArray();
    }

    // The game: the player body, then the hand's Awake (load) and Start (find its controller, hide its models).
    public static FVRViveHand StartHand(SynoZo_FingerTracking hand, ControlMode mode)
    {
        FVRViveHand controller = BuildPlayerBody(mode)[hand._LeftHand ? 0 : 1];
        hand.gameObject.SendMessage("Awake");
        hand.gameObject.SendMessage("Start");
        return controller;
    }

    public static void Main(string[] args)
    {
        ControlMode mode = args.Length > 0 ? Enum.Parse<ControlMode>(args[0]) : ControlMode.Index;
        float input = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 0.5f;

        Transform head = BuildHead();
        AddDoubleEyes eyes = StartPlugin();
        Console.WriteLine("head at " + head.position + ", right axis " + head.right);
        foreach (Transform eye in new[] { eyes.eyeL_Tr, eyes.eyeR_Tr })
            Console.WriteLine(eye.gameObject.name + " at " + eye.position + ", parent " + eye.parent.gameObject.name);
        Console.WriteLine("eyes apart: " + (eyes.eyeR_Tr.position - eyes.eyeL_Tr.position).magnitude * 1000f + " mm");

        SynoZo_FingerTracking hand = RecordHand();
        FVRViveHand controller = StartHand(hand, mode);
        if (mode == ControlMode.Index)
            controller.Input = new HandInput { FingerCurl_Index = input, FingerCurl_Middle = input, FingerCurl_Ring = input, FingerCurl_Pinky = input, FingerCurl_Thumb = input };
        else if (mode == ControlMode.Oculus)
            controller.Input = new HandInput { TriggerFloat = input, GripPressed = true, AXButtonPressed = true };
        else
            hand._finger_1 = hand._finger_2 = hand._finger_3 = hand._finger_4 = hand._finger_5 = input;
        controller.Grip_Squeeze.axis = input;

        for (int frame = 0; frame < 20; frame++)
            hand.gameObject.SendMessage("LateUpdate");

        Console.WriteLine(mode + " controller, input " + input + ", after 20 frames (open 0, closed 60 degrees about x):");
        for (int f = 0; f < 5; f++)
            Console.WriteLine(FingerNames[f] + ": " + string.Join(" ", Bones(hand, f).Select(bone => bone.localRotation.eulerAngles)));
        Console.WriteLine("controller display models hidden: " + !(controller.Display_Controller_Vive.activeSelf || controller.Display_Controller_Touch.activeSelf
            || controller.Display_Controller_Index.activeSelf || controller.Display_Controller_WMR.activeSelf));
    }
}
