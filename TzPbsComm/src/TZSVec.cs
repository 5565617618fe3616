namespace TzPbsComm
{
    /// <summary>
    /// This is a class, so assigning it shares one instance and changes are seen by every holder.
    /// </summary>
    public class TZSVec
    {
        public double X; // Coordenadas definitivas en MACHINE_ORIGIN
        public double Y; // Coordenadas definitivas en MACHINE_ORIGIN
        public double Z; // Coordenadas definitivas en MACHINE_ORIGIN
    }
}
