/*
 * Gives a flange as its Origing point, Normal, Thickness and Radius.
 */
namespace TzPbsComm
{
    public class TZSFlange
    {
        public TZSVec Origing;
        public TZSVec Normal;
        public double Thickness;
        public double Radius;
    }
}
