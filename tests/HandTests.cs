/*
 * Checks the finger-tracking hand through Host: recording, saving, loading, previewing and
 * clearing poses through its context-menu commands, then how each LateUpdate blends the bones from
 * controller input. The closed pose is bent 60 degrees about x, so each expected angle reads as
 * input times 60. Tests run one at a time, and each builds its own hand and player body.
 */
using System.Linq;
using DestinyScript;
using FistVR;
using UnityEngine;
using Xunit;

public class HandTests
{
    // Finger order of the recorded lists: Thumb, Index, Middle, Ring, Pinky; of the loaded ones: Index, Middle, Ring, Pinky, Thumb.
    static readonly int[] loaded = { 1, 2, 3, 4, 0 };

    /// <summary>
    /// Unity returns eulerAngles in 0..360, so a bone a little past open reads just under 360
    /// rather than negative.
    /// </summary>
    static float Angle(Transform bone) => bone.localRotation.eulerAngles.x;
    static float[] Angles(SynoZo_FingerTracking hand, int finger) => Host.Bones(hand, finger).Select(Angle).ToArray();

    /// <summary>
    /// The side must be set before StartHand, which picks controller 0 for the left hand and 1 for
    /// the right, then sends Awake and Start.
    /// </summary>
    static (SynoZo_FingerTracking, FVRViveHand) Play(ControlMode mode, bool leftHand = false)
    {
        SynoZo_FingerTracking hand = Host.RecordHand();
        hand._LeftHand = leftHand;
        return (hand, Host.StartHand(hand, mode));
    }

    [Fact]
    public void RecordOpenWalksEachFingerToItsTip()
    {
        SynoZo_FingerTracking hand = Host.BuildHand();
        Host.Menu(hand, "Set Open Hand Pos");
        Assert.Equal(5, hand._fingerJ.Count);
        for (int f = 0; f < 5; f++)
        {
            Assert.Equal(Host.Bones(hand, f), hand._fingerJ[f]);
            // Only the root and two inner bones are recorded; the empty tip is left out of every
            // list.
            Assert.Equal(Host.Bones(hand, f).Select(b => b.localPosition), hand._fingers_Origin_V[f]);
            Assert.Equal(Host.Bones(hand, f).Select(b => b.localRotation), hand._finger_Origin_Q[f]);
        }
    }

    [Fact]
    public void RecordClosedWorksBeforeOpen()
    {
        SynoZo_FingerTracking hand = Host.BuildHand();
        Host.Bend(hand, 60);
        Host.Menu(hand, "Set Close Hand Pos");
        Assert.Equal(Host.Bones(hand, 4), hand._finger_Target_J[4]);
        Assert.Equal(Host.Bones(hand, 4).Select(b => b.localPosition), hand._finger_Target_V[4]);
        // Entry [2][1] is the second bone of the middle finger, in recorded Thumb-first order.
        Assert.Equal(60f, hand._finger_Target_Q[2][1].eulerAngles.x, 2);
    }

    [Fact]
    public void SaveCopiesListsIntoFingerArrays()
    {
        SynoZo_FingerTracking hand = Host.RecordPoses();
        // Copying the joints alone leaves the value arrays unset, so index_OV stays null until
        // Save Value runs.
        Host.Menu(hand, "Save Transfomr");
        Assert.Null(hand.index_OV);
        Assert.Equal(Host.Bones(hand, 1), hand.index_FJ);
        Assert.Equal(Host.Bones(hand, 0), hand.thumb_TFJ);

        Host.Menu(hand, "Save Value");
        Assert.Equal(hand._fingers_Origin_V[1], hand.index_OV);
        Assert.Equal(hand._finger_Target_V[4], hand.pinky_TV);
        Assert.Equal(hand._finger_Origin_Q[0], hand.thumb_OQ);
        Assert.Equal(hand._finger_Target_Q[3], hand.ring_TQ);
        Assert.Equal(Host.Bones(hand, 2), hand.middle_FJ);
    }

    [Fact]
    public void LoadRebuildsListsInTrackingOrder()
    {
        SynoZo_FingerTracking hand = Host.RecordHand();
        // RecordHand ends by clearing the lists, so the load must rebuild them entirely from the
        // saved arrays.
        Assert.Empty(hand._fingerJ);
        Host.Menu(hand, "TestSavePosAndRotate");
        for (int f = 0; f < 5; f++)
        {
            Assert.Equal(Host.Bones(hand, loaded[f]), hand._fingerJ[f]);
            Assert.Equal(Host.Bones(hand, loaded[f]), hand._finger_Target_J[f]);
            // Entry [f][2] is the outermost recorded bone of each finger: 0 degrees open, 60
            // degrees closed.
            Assert.Equal(0f, hand._finger_Origin_Q[f][2].eulerAngles.x, 2);
            Assert.Equal(60f, hand._finger_Target_Q[f][2].eulerAngles.x, 2);
        }
    }

    [Fact]
    public void ClearEmptiesOpenClosedOrAllAndRecordingStartsAfresh()
    {
        SynoZo_FingerTracking hand = Host.BuildHand();
        Host.Menu(hand, "Set Open Hand Pos");
        Host.Menu(hand, "Set Close Hand Pos");
        // Clearing the open pose leaves the five closed entries untouched.
        Host.Menu(hand, "Clear Open Hand_Pos");
        Assert.Empty(hand._fingerJ);
        Assert.Empty(hand._fingers_Origin_V);
        Assert.Equal(5, hand._finger_Target_J.Count);
        Host.Menu(hand, "Clear Close Hand_Pos");
        Assert.Empty(hand._finger_Target_Q);

        Host.Menu(hand, "Set Open Hand Pos");
        Host.Menu(hand, "Set Close Hand Pos");
        Host.Menu(hand, "Clear hand_Pos");
        Assert.Empty(hand._finger_Origin_Q);
        Assert.Empty(hand._finger_Target_V);
        Host.Menu(hand, "Set Open Hand Pos");
        // Finger 3 lands at index 3 again, so recording after a full clear does not append behind
        // old entries.
        Assert.Equal(Host.Bones(hand, 3), hand._fingerJ[3]);
    }

    [Fact]
    public void PreviewPutsBonesIntoRecordedPose()
    {
        SynoZo_FingerTracking hand = Host.RecordPoses();
        Host.Menu(hand, "Preview OpenHand_Pos");
        // RecordPoses leaves the bones bent 60 degrees, so a reading of 0 shows the preview writes
        // the recorded open rotations.
        Assert.All(Enumerable.Range(0, 5), f => Assert.All(Angles(hand, f), a => Assert.Equal(0f, a, 2)));
        Host.Menu(hand, "Preview Close Hand_Pos");
        Assert.All(Enumerable.Range(0, 5), f => Assert.All(Angles(hand, f), a => Assert.Equal(60f, a, 2)));
    }

    [Fact]
    public void IndexControllerCurlsBlendFingersAndDisplayModelsStayHidden()
    {
        (SynoZo_FingerTracking hand, FVRViveHand controller) = Play(ControlMode.Index);
        Assert.False(controller.Display_Controller_Index.activeSelf);
        controller.Input = new HandInput { FingerCurl_Index = 0.5f, FingerCurl_Middle = 1f, FingerCurl_Ring = 0.5f, FingerCurl_Pinky = 0.5f, FingerCurl_Thumb = 1f };
        // Setting the Touch model active checks that the next LateUpdate hides it again.
        controller.Display_Controller_Touch.SetActive(true);
        hand.gameObject.SendMessage("LateUpdate");
        // A curl of 0.5 gives 30 degrees and a curl of 1 gives 60, thumb included.
        Assert.All(Angles(hand, 1), a => Assert.Equal(30f, a, 2));
        Assert.All(Angles(hand, 2), a => Assert.Equal(60f, a, 2));
        Assert.All(Angles(hand, 0), a => Assert.Equal(60f, a, 2));
        Assert.False(controller.Display_Controller_Touch.activeSelf);
    }

    [Fact]
    public void CurlUnderThresholdLeavesFingerAloneOnLeftHand()
    {
        (SynoZo_FingerTracking hand, FVRViveHand controller) = Play(ControlMode.Index, leftHand: true);
        controller.Input.FingerCurl_Index = 1f;
        controller.Input.FingerCurl_Middle = 0.004f;
        hand.gameObject.SendMessage("LateUpdate");
        Assert.All(Angles(hand, 1), a => Assert.Equal(60f, a, 2));
        // A curl of 0.004 would be 0.24 degrees, but the finger is expected to stay fully open.
        Assert.All(Angles(hand, 2), a => Assert.Equal(0f, a, 2));
    }

    [Fact]
    public void OculusTriggerGripAndThumbOverFrames()
    {
        (SynoZo_FingerTracking hand, FVRViveHand controller) = Play(ControlMode.Oculus);
        controller.Input.TriggerFloat = 0.5f;
        hand.gameObject.SendMessage("LateUpdate");
        // In Oculus mode the trigger drives the index finger: 0.5 gives 30 degrees, and the other
        // fingers stay open.
        Assert.All(Angles(hand, 1), a => Assert.Equal(30f, a, 2));
        Assert.All(Angles(hand, 3), a => Assert.Equal(0f, a, 2));

        controller.Input.GripPressed = true;
        controller.Grip_Squeeze.axis = 1f;
        controller.Input.AXButtonPressed = true;
        hand.gameObject.SendMessage("LateUpdate");
        Assert.All(new[] { 2, 3, 4 }.SelectMany(f => Angles(hand, f)), a => Assert.Equal(60f, a, 2));
        float first = Angles(hand, 0)[2];
        // The grip moves middle, ring and pinky straight to the axis value, while the AX button
        // moves the thumb only part of the way each frame.
        Assert.InRange(first, 1f, 10f);
        for (int frame = 0; frame < 20; frame++) hand.gameObject.SendMessage("LateUpdate");
        // The bound 60.01 allows float rounding past the closed pose.
        Assert.All(Angles(hand, 0), a => Assert.InRange(a, 55f, 60.01f));

        controller.Input.AXButtonPressed = false;
        controller.Input.GripPressed = false;
        controller.Grip_Squeeze.axis = 0.5f;
        for (int frame = 0; frame < 20; frame++) hand.gameObject.SendMessage("LateUpdate");
        // The thumb must be back near open, which eulerAngles can report as just under 360.
        Assert.All(Angles(hand, 0), a => Assert.True(a < 5f || a > 359f, a.ToString()));
        // With the grip released the three fingers still follow the 0.5 axis, giving 30 degrees.
        Assert.All(new[] { 2, 3, 4 }.SelectMany(f => Angles(hand, f)), a => Assert.Equal(30f, a, 2));
    }

    [Fact]
    public void HandGrapUsesSliders()
    {
        (SynoZo_FingerTracking hand, FVRViveHand controller) = Play(ControlMode.Index);
        hand._handGrap = true;
        controller.Input.FingerCurl_Index = 1f;
        hand._finger_2 = 1f;
        hand._finger_5 = 0.5f;
        hand.gameObject.SendMessage("LateUpdate");
        // With _handGrap set the sliders rule, and the index curl of 1 is ignored.
        Assert.All(Angles(hand, 1), a => Assert.Equal(0f, a, 2));
        Assert.All(Angles(hand, 2), a => Assert.Equal(60f, a, 2));
        // The sliders follow the loaded order, so _finger_2 drives the middle finger and _finger_5
        // the thumb: 0.5 gives 30 degrees.
        Assert.All(Angles(hand, 0), a => Assert.Equal(30f, a, 2));
    }
}
