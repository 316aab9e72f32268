/*
 * Checks where the plug-in places its two eyes. Each test builds the turned head and starts the
 * plug-in through Host, then AssertEyes requires both eyes to sit under the head, half the
 * distance either side of it along its right axis.
 */
using System.IO;
using DestinyScript;
using UnityEngine;
using Xunit;

// The stand-in's scene is shared: tests run one at a time, each finding the newest objects, its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EyeTests
{
    static void AssertEyes(AddDoubleEyes eyes, Transform head, float millimetres)
    {
        // Millimetres become half a distance in metres. For 70 that is 0.035, and a head turned 90
        // degrees has right axis (0, 0, -1), so the left eye is expected at (1, 1.7, 2.035).
        Vector3 half = head.right * (millimetres / 2000f);
        Assert.Equal(0f, (eyes.eyeL_Tr.position - (head.position - half)).magnitude, 4);
        Assert.Equal(0f, (eyes.eyeR_Tr.position - (head.position + half)).magnitude, 4);
        Assert.Same(head, eyes.eyeL_Tr.parent);
        Assert.Same(head, eyes.eyeR_Tr.parent);
    }

    [Fact]
    public void PluginReadsDistanceFromConfigAndPlacesEyesAroundTurnedHead()
    {
        string game = Directory.CreateTempSubdirectory().FullName, before = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(Path.Combine(game, "BepInEx", "config"));
        // The [Other] key checks that only the [Eyes] section is read.
        File.WriteAllText(Path.Combine(game, "BepInEx", "config", "synozo.destinyscript.cfg"),
            "[Eyes]\n## in mm\nInterpupillaryDistance = 70\n\n[Other]\nInterpupillaryDistance = 1\n");
        // The config path is relative, so the temporary folder serves as the game folder until
        // finally restores the old one.
        Directory.SetCurrentDirectory(game);
        try
        {
            Transform head = Host.BuildHead();
            AddDoubleEyes eyes = Host.StartPlugin();
            Assert.Equal(70f, Destiny_BepInEx.interpupillaryDistanceValue);
            AssertEyes(eyes, head, 70f);
        }
        finally { Directory.SetCurrentDirectory(before); }
    }

    [Fact]
    public void EyesAlreadyOnHeadAreMovedNotMadeAgain()
    {
        Transform head = Host.BuildHead();
        GameObject left = new GameObject("synoZoCamEyeL"), right = new GameObject("synoZoCamEyeR");
        left.transform.SetParent(head);
        right.transform.SetParent(head);
        AddDoubleEyes eyes = Host.StartPlugin();
        Assert.Same(left.transform, eyes.eyeL_Tr);
        Assert.Same(right.transform, eyes.eyeR_Tr);
        // Two children means the existing eyes were reused and none were added; 63 mm is the
        // distance expected with no config file found.
        Assert.Equal(2, head.childCount);
        AssertEyes(eyes, head, 63f);
    }
}
