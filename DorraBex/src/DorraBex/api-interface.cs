/*
 * Declares two enumerations with explicit integer values, one naming probe tip shapes and one
 * naming kinds of unit.
 */
namespace DorraBex
{
    /// <summary>
    /// Values run from 0 to 3, and 0 marks an undefined tip.
    /// </summary>
    public enum ProbeTipType
    {
        PTT_UNDEF_PROBE = 0,
        PTT_CYLINDER_PROBE = 1,
        PTT_SPHERE_PROBE = 2,
        PTT_CHUCK_PROBE = 3
    }

    /// <summary>
    /// UNDEF is zero and every other member sets its own distinct single bit.
    /// </summary>
    public enum UnitType
    {
        UNDEF = 0x00000000,
        PEN = 0x00000002,
        BAR = 0x00000004,
        LEDBOX = 0x00000008,
        ANY = 0x00000010,
        WIFIPEN = 0x00000040,
        AHPPEN = 0x00000080,
        SYSTEM = 0x00000100,
        FLOWPEN = 0x00000200,
        CAMERA = 0x00000400,
        PROBEPEN = 0x00000800,
        CONTPEN = 0x00001000,
        PENCOL = 0x00002000,
        PLATE = 0x00004000,
        WIFIBAR = 0x00008000,
        LED = 0x00010000,
        WIFIAHPPEN = 0x00020000,
    }

}
