using System;

public enum UnitTypes : int
{
    Application = 0,        // Enum unitType for our program
    AppUnit = 1,            // either or program unit
    AnyUnit = 2,            // any unit
    BrivonorPen = 3,
    AhpPen = 4,
    WLanPen = 5,
    /// <summary>
    /// Counts the unit types, so it has to stay after the last real entry.
    /// </summary>
    MaxUnit = 6             // The number of unit types.
}
