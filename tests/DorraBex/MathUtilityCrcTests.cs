/*
 * Checks MathUtility's conversions from millimetres and radians, its mean, factorial and
 * combination helpers on a stack buffer, and a CRC built one byte at a time through
 * CMnsCyclicRedundanceCheck.usicrc1 over the nine ASCII digits.
 */
using System;
using System.Text;
using Xunit;

namespace DorraBexTests
{
    public class MathUtilityCrcTests
    {
        [Fact]
        public void CoordinateConversionsFromMillimetres()
        {
            // Each expected value follows from an exact factor: 609.6 / 304.8 mm per foot = 2,
            // 76.2 / 25.4 = 3 inches, 1500 / 1000 = 1.5 m and 42 / 10 = 4.2 cm. The last argument
            // compares to twelve decimal places, while millimetres need no factor and are compared
            // exactly.
            Assert.Equal(2.0, MathUtility.ConvertTo(609.6, MathUtility.CoordinateUnit.FEET), 12);
            Assert.Equal(3.0, MathUtility.ConvertTo(76.2, MathUtility.CoordinateUnit.INCHES), 12);
            Assert.Equal(1.5, MathUtility.ConvertTo(1500.0, MathUtility.CoordinateUnit.METERS), 12);
            Assert.Equal(4.2, MathUtility.ConvertTo(42.0, MathUtility.CoordinateUnit.CENTIMETERS), 12);
            Assert.Equal(42.0, MathUtility.ConvertTo(42.0, MathUtility.CoordinateUnit.MILLIMETERS));
        }

        [Fact]
        public void AngleConversionsFromRadians()
        {
            Assert.Equal(90.0, MathUtility.ConvertTo(Math.PI / 2, MathUtility.OrientationUnit.DEGREES), 12);
            // π/180 rad is one degree, so it must give 60 arcminutes and 3600 arcseconds. The
            // arcsecond check allows only 9 decimals because the larger result carries a larger
            // absolute rounding error.
            Assert.Equal(60.0, MathUtility.ConvertTo(Math.PI / 180, MathUtility.OrientationUnit.ARCMINUTE), 12);
            Assert.Equal(3600.0, MathUtility.ConvertTo(Math.PI / 180, MathUtility.OrientationUnit.ARCSECOND), 9);
            Assert.Equal(250.0, MathUtility.ConvertTo(0.25, MathUtility.OrientationUnit.MILLIRADIANS), 12);
            Assert.Equal(0.25, MathUtility.ConvertTo(0.25, MathUtility.OrientationUnit.RADIANS));
            Assert.Equal(Math.PI, MathUtility.Degrees2Radians(180.0), 12);
            Assert.Equal(180.0, MathUtility.Radians2Degrees(Math.PI), 12);
        }

        [Fact]
        public unsafe void MeanFactorialAndCombinations()
        {
            // stackalloc needs the unsafe method and gives memory that lives only for this call.
            // CMean gets the element count separately, and (1 + 2 + 6) / 3 = 3.
            double* values = stackalloc double[] { 1.0, 2.0, 6.0 };
            Assert.Equal(3.0, MathUtility.CMean(values, 3));
            Assert.Equal(120, MathUtility.CFactorial(5));
            Assert.Equal(1, MathUtility.CFactorial(0));
            // 0! is 1, and 5 choose 2 = 5! / (2! · 3!) = 120 / 12 = 10.
            Assert.Equal(10, MathUtility.CCombinations(5, 2));
        }

        [Fact]
        public void CrcOfCheckStringIsTheXmodemValue()
        {
            // The register starts at zero, and each call folds in one byte and returns the new
            // register, so the result depends on byte order. 0x31C3 is the CRC-16/XMODEM check
            // value for "123456789".
            ushort crc = 0;
            foreach (byte b in Encoding.ASCII.GetBytes("123456789"))
            {
                crc = CMnsCyclicRedundanceCheck.usicrc1(crc, b);
            }
            Assert.Equal(0x31C3, crc);
        }
    }
}
