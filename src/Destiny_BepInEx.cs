/*
 * Reads InterpupillaryDistance from the Eyes config section (63 mm by default) into a public
 * static field at Awake, then adds AddDoubleEyes to the plug-in's object.
 */
using BepInEx;

namespace DestinyScript
{
    [BepInPlugin("synozo.destinyscript", "DestinyScript", "1.0.0")]
    public class Destiny_BepInEx : BaseUnityPlugin
    {
        // 瞳距, 单位: 毫米 (interpupillary distance in millimetres)
        public static float interpupillaryDistanceValue;

        void Awake()
        {
            interpupillaryDistanceValue = Config.Bind("Eyes", "InterpupillaryDistance", 63f, "Interpupillary distance in millimetres (mm)").Value;
            gameObject.AddComponent<AddDoubleEyes>();
        }
    }
}
