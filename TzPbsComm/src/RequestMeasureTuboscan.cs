using System;
using System.Collections.Generic;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;

namespace TzPbsComm
{
    /// <summary>
    /// Request for a tube measurement. GripperDirection and PipeDirection reuse the end point
    /// position type to hold directions rather than points.
    /// </summary>
    public class RequestMeasureTuboscan : TzPbsMessage
    {
        public const string NAME = "RequestMeasureTuboscan";
        public const int VERSION = 3;

        public string Name => NAME;

        public int Version => VERSION;

        /// <summary>
        /// Esta es la posicion donde tienen que estar los strings del TZ
        /// YA transformado de coordenadas (en DEFAULT_ORIGIN)
        /// </summary>
        public TTXMLEndPointPosition GripperPosition = new TTXMLEndPointPosition();
        public TTXMLEndPointPosition GripperDirection = new TTXMLEndPointPosition();
        public TTXMLEndPointPosition PipeDirection = new TTXMLEndPointPosition();
        public double Radius;
        public double Diameter;
        /// <summary>
        /// La tuboscan podría inferir el número de curvas
        /// desde la geometría y las tolerancias de clampeo
        /// con la que están configuradas.
        /// Para poder forzar el número de curvas que
        /// querermos medir, activamos este flag
        /// y pasamos la cantidad en NumBends
        /// </summary>
        public bool ForceNumBendsOnTube;
        public bool MeasureRadii;
        public int NumBends;
        /// <summary>
        /// RequestID has no default here, unlike RequestUIControl, so it stays null unless the
        /// sender sets it.
        /// </summary>
        public string RequestID;
        /// <summary>
        /// The value is whole seconds. It is zero if never assigned.
        /// </summary>
        public int TimeoutInSeconds;
        /// <summary>
        /// Ignore. deprecated.
        /// Tolerancia en la que se miden los DBB + Ok que el valor
        /// esperado es la medida de la tuboscan más el pinchazo
        /// medido en el tezet.
        /// Por ejemplo, si DBBToleranceSideA = 2.7, y la medida
        /// de la Tuboscan es de 1000mm, el valor
        /// que se le exija a la máquina es de 1002.7
        /// y la medida se considerará buena si cae en el rango
        /// [1000 - 1002.7]
        /// </summary>
        public double DBBToleranceSideA;
        /// <summary>
        /// Ingnore. deprecated.
        /// </summary>
        public double DBBToleranceSideB;
        /// <summary>
        /// Tolerancia que hay que aplicar sobre la medida de tubo que
        /// retorna el tezet.
        /// Necesitamos esta tolerancia de la longitud real
        /// del tubo por que es dónde van a quedar colgados los codos
        /// </summary>
        public double SheathTolerance;
        /// <summary>
        /// La maquina subirá a PLC los datos que le pasemos en esta lista y
        /// utilizará el que se corresponda con el material del tubo que va a medir
        /// Si la lista viene vacía utiliza el valor grabado en la máquina
        /// </summary>
        public List<TTXMLEndPointPosition> Lra;
    }
}
