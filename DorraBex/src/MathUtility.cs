/// <summary>
/// Static helpers for angle and length unit conversion, plus small counting and averaging routines.
/// The two ConvertTo overloads treat their input as radians and millimeters respectively, and scale
/// it into the requested unit.
/// </summary>
public class MathUtility
{
    public enum OrientationUnit
    {
        RADIANS,
        MILLIRADIANS,
        DEGREES,
        ARCMINUTE,
        ARCSECOND
    }

    public enum CoordinateUnit
    {
        METERS,
        CENTIMETERS,
        MILLIMETERS,
        FEET,
        INCHES
    }

    public static double Pi()
    {
        return System.Math.PI;
    }

    public unsafe static double CMean(double* values, int count)
    {
        int index;
        double sum = 0.0;
        index = 0;
        if (0 < count)
        {
            do
            {
                sum = values[index] + sum;
                index = index + 1;
            }
            while (index < count);
        }
        // With count 0 the loop is skipped, and 0.0/0 gives NaN.
        return sum / (double)count;
    }

    public static int CFactorial(int n)
    {
        int factor;
        int result = 1;
        factor = 1;
        // For n below 1 the result is 1. 13! already exceeds the int range, so larger n wrap
        // around under unchecked arithmetic.
        if (1 <= n)
        {
            do
            {
                result = factor * result;
                factor = factor + 1;
            }
            while (factor <= n);
        }
        return result;
    }

    public static int CCombinations(int n, int k)
    {
        // Example: n=5, k=2 gives 120/(6*2)=10. For k above n, the negative factorial yields 1, so
        // n=2, k=3 gives 2/6=0.
        return CFactorial(n) / (CFactorial(n - k) * CFactorial(k));
    }

    /// <summary>
    /// The input is in radians; for example, 1.0 with DEGREES gives about 57.2958. RADIANS or any
    /// unlisted unit returns v unchanged.
    /// </summary>
    public static double ConvertTo(double v, OrientationUnit unit)
    {
        if (unit != OrientationUnit.RADIANS)
        {
            if (unit == OrientationUnit.MILLIRADIANS)
            {
                v *= 1000.0;
            }
            else if (unit == OrientationUnit.DEGREES)
            {
                v *= 57.29577951308232;
            }
            else if (unit == OrientationUnit.ARCMINUTE)
            {
                v *= 3437.7467707849396;
            }
            else if (unit == OrientationUnit.ARCSECOND)
            {
                v *= 206264.80624709636;
            }
        }
        return v;
    }

    public static double ConvertTo(double v, CoordinateUnit unit)
    {
        // The input is in millimeters, so METERS divides by 1000; for example, 254 with INCHES
        // gives 10. MILLIMETERS and unlisted units return v unchanged.
        if (unit == CoordinateUnit.METERS)
        {
            v /= 1000.0;
        }
        else if (unit == CoordinateUnit.CENTIMETERS)
        {
            v /= 10.0;
        }
        else if (unit != CoordinateUnit.MILLIMETERS)
        {
            if (unit == CoordinateUnit.INCHES)
            {
                v /= 25.4;
            }
            else if (unit == CoordinateUnit.FEET)
            {
                v /= 304.79999999999995;
            }
        }
        return v;
    }

    public static double Degrees2Radians(double v)
    {
        // Example: 180 gives pi, and Radians2Degrees below reverses it.
        return v * System.Math.PI / 180.0;
    }

    public static double Radians2Degrees(double v)
    {
        return v * 180.0 / System.Math.PI;
    }
}
