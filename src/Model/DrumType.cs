/*
 * Lists the ten drum voices, each loaded as a sample at launch.
 */
namespace MyDrummer.Model
{
    public enum DrumType
    {
        ClosedHiHat,
        OpenHiHat,
        CrashCymbal,
        RideCymbal,
        Snare,
        RimSHot,
        HiTom,
        MidTom,
        LowTom,
        Bass
    }
}
