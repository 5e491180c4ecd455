/*
 * Holds the global game phase as a 32-bit value with the major phase in the upper 16 bits and a
 * sub-step in the lower 16.
 */
using UnityEngine;

public static class PhaseManager
{
    public enum Phase : uint
    {
        None = 0,
        Title = (uint)MajorPhase.Title   << MajorShift,
        Pazzle = (uint)MajorPhase.Pazzle << MajorShift,

        PazzleInit = Pazzle + 1,
        PazzleLoop = Pazzle + 2,
    }

    public enum MajorPhase : uint
    {
        None = 0,
        Title = 1,
        Pazzle = 2,
    }

    const int MajorShift = 16;  // Major 16 | Minor 16

    static Phase _phase;
    public static Phase phase
    {
        get { return _phase; }
        set { _phase = value; }
    }

    public static MajorPhase major
    {
        // PazzleLoop is (2<<16)+2 = 131074, and shifting that right by 16 gives 2, which is
        // Pazzle.
        get { return (MajorPhase)((uint)phase >> MajorShift); }
    }
}
