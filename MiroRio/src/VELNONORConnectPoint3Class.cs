/*
 * A runtime-callable wrapper for a COM coclass. Constructing it with new has the runtime activate
 * the COM object registered under the class GUID. Each extern method has no managed body: the
 * runtime forwards the call to that object, and the marshaling attributes on each parameter decide
 * how strings, structs, arrays and VARIANTs cross over. Most methods take an int handle first and
 * return an int. Events from the server reach managed handlers through the event interface named
 * in ComSourceInterfaces, which the class also implements.
 */
namespace MiroRio
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport marks the type as implemented by the COM server, not by managed code.
    /// ClassInterfaceType.None means no class interface is generated, so members are reached only
    /// through the interfaces listed after the colon. The ComSourceInterfaces string ends in the
    /// double null the attribute uses to separate and end interface names. FCanCreate marks the
    /// coclass creatable. The Guid is the CLSID used at activation, so changing it binds the
    /// wrapper to a different server class.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("MiroRio._IFAROConnectPointEvents3\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("B84639AC-AC69-4573-ABC0-2DAAA7678CE8")]
    public class VELNONORConnectPoint3Class : IFAROConnectPoint3, VELNONORConnectPoint3, _IFAROConnectPointEvents3_Event
    {
        /// <summary>
        /// InternalCall with extern leaves no place for managed logic, so any validation or retry
        /// belongs in a separate wrapper. The serial number string is marshaled to a BSTR for the
        /// duration of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1), TypeLibFunc(0x440)]
        public virtual extern int Open([In, MarshalAs(UnmanagedType.BStr)] string bstrSerialNumber);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(2)]
        public virtual extern int Close([In] int lHandle);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(3)]
        public virtual extern int GetErrorStatus([In] int lHandle);
        /// <summary>
        /// All nineteen results are out parameters, so the caller must supply a variable for each,
        /// even when only the position is wanted. The thirteen leading doubles share one type, so
        /// swapping two arguments would still compile but read the wrong value.
        /// </summary>
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern int ReadDevice([In] int lHandle, out double lfX, out double lfY, out double lfZ, out double lfA, out double lfB, out double lfC, out double lfE1, out double lfE2, out double lfE3, out double lfE4, out double lfE5, out double lfE6, out double lfE7, out double lfTemperature, out int lTimeStamp, out int nEndStops, out int nButtons, out int nErrors, out int nWaiting);
        /// <summary>
        /// The marshaler converts the BSTR the server returns into a managed string and releases
        /// the native one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(5)]
        public virtual extern int GetSerialNumber([In] int lHandle, [MarshalAs(UnmanagedType.BStr)] out string sSerialNumber);
        /// <summary>
        /// Enable flags cross as plain int rather than bool, so no bool conversion is applied; the
        /// same holds for every b-prefixed int parameter below.
        /// </summary>
        [DispId(6), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int EnableReferenceDlg([In] int lHandle, [In] int bEnable);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int EnableMouseMove([In] int lHandle, [In] int bEnable);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8), TypeLibFunc(0x440)]
        public virtual extern int EnableErrorDlg([In] int lHandle, [In] int bEnable);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(9)]
        public virtual extern int GetUsbConnectionStatus([In] int lHandle);
        /// <summary>
        /// The device count comes back through the out parameter, separate from the int the method
        /// returns.
        /// </summary>
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern int GetNumberOfDevices(out int nDevices);
        [DispId(11), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int OpenFirstDetected();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(12)]
        public virtual extern int Enumerate([In] int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrName);
        [TypeLibFunc(0x440), DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetHandleOfDeviceAboutToBeAdvised([In] int lHandle);
        /// <summary>
        /// The probe's index is returned last through nIndex, so a name lookup also yields the
        /// index that the index-based calls take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14), TypeLibFunc(0x440)]
        public virtual extern int GetProbeByName([In] int lHandle, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, out double lfX, out double lfY, out double lfZ, out double lfDiameter, out double lf2SigmaError, out double lfMaxError, out int lDebounce, out int lAuxiliary, out double lfTemperature, out double lfTempCoeff, out int lCalibrationTimeDate, out int nIndex);
        /// <summary>
        /// The name is a BSTR out parameter here, while GetProbeByName takes it as input.
        /// </summary>
        [DispId(15), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetProbeByIndex([In] int lHandle, [In] int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrName, out double lfX, out double lfY, out double lfZ, out double lfDiameter, out double lf2SigmaError, out double lfMaxError, out int lDebounce, out int lAuxiliary, out double lfTemperature, out double lfTempCoeff, out int lCalibrationTimeDate);
        [DispId(0x10), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetMaxProbeIndex([In] int lHandle);
        [DispId(0x11), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetMaxEnumerateIndex();
        [DispId(0x12), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int EnableProbe([In] int lHandle, [In] int bEnable);
        /// <summary>
        /// Takes a double scale. GetUnitScale below reads it back through an out double.
        /// </summary>
        [DispId(0x13), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetUnitScale([In] int lHandle, [In] double lfUnitScale);
        [DispId(20), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetAuxiliaryProbe([In] int lHandle, [In] int nIndex, [In] int bEnable, [In] int lDebounce);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x15)]
        public virtual extern int GetUnitScale([In] int lHandle, out double lfUnitScale);
        /// <summary>
        /// The old limit is returned through lPreviousMax, so a caller can restore it later without
        /// a separate get call.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetMaxEventUpdatesPerSecond([In] int lHandle, [In] int lMaxUpdates, out int lPreviousMax);
        [TypeLibFunc(0x440), DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetMaxEventUpdatesPerSecond([In] int lHandle, out int lMaxUpdates);
        /// <summary>
        /// Product id and firmware version arrive as two separate out ints in one call.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetFirmwareVersion([In] int lHandle, out int nProductId, out int nFirmwareVersion);
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x19)]
        public virtual extern int GetCalibrationDate([In] int lHandle, out int lDate);
        [TypeLibFunc(0x440), DispId(0x1a), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetMachineMode([In] int lHandle, out int nMode);
        /// <summary>
        /// The three settings appear in the same order as the outputs of GetMouseParameters, so
        /// values read there can be passed straight back.
        /// </summary>
        [DispId(0x1b), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetMouseParameters([In] int lHandle, [In] int lSensitivity, [In] int nFlipAxis, [In] int nBackButtonMode);
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)]
        public virtual extern int GetMouseParameters([In] int lHandle, out int lSensitivity, out int nFlipAxis, out int nBackButtonMode);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x1d)]
        public virtual extern int SetMachineMode([In] int lHandle, [In] int nMode);
        /// <summary>
        /// After nIndex, the parameters follow the same order and types as the outputs of
        /// GetProbeByIndex. A probe read there can be written back unchanged, with each out value
        /// passed as the matching input.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x1e), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetProbeByIndex([In] int lHandle, [In] int nIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] double lfX, [In] double lfY, [In] double lfZ, [In] double lfDiameter, [In] double lf2SigmaError, [In] double lfMaxError, [In] int lDebounce, [In] int lAuxiliary, [In] double lfTemperature, [In] double lfTempCoeff, [In] int lCalibrationTimeDate);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x1f)]
        public virtual extern int SetCurrentProbeByIndex([In] int lHandle, [In] int nProbeIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20), TypeLibFunc(0x440)]
        public virtual extern int GetCurrentProbeIndex([In] int lHandle, out int nCurrentProbeIndex);
        [DispId(0x21), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetAuxiliaryProbe([In] int lHandle, [In] int nIndex, out int bEnable, out int lDebounce);
        [DispId(0x22), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetNumberOfJoints([In] int lHandle);
        /// <summary>
        /// Voltage, current and percentage all come from one call as out doubles.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x23), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetBatteryVoltage([In] int lHandle, out double lfVoltage, out double lfCurrent, out double lfPercentRemaining);
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x24)]
        public virtual extern int GetRawTemperature([In] int lHandle, [In] int nIndex, out double lfTemperature);
        [TypeLibFunc(0x440), DispId(0x25), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetStressStopsEnable([In] int lHandle, [In] int bEnable);
        /// <summary>
        /// A double multiplier goes in along with an int save flag. GetStressStopsMultiplier reads
        /// the multiplier back.
        /// </summary>
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x26)]
        public virtual extern int SetStressStopsMultiplier([In] int lHandle, [In] double lfMultiplier, [In] int bSaveSetting);
        [DispId(0x27), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int GetStressStopsMultiplier([In] int lHandle, out double lfMultiplier);
        [DispId(40), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int GetStressStopsEnable([In] int lHandle, out int bEnable);
        [DispId(0x29), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int AreStressStopsAvailable([In] int lDevice);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x2a)]
        public virtual extern int GetProbeTemperatureSensorValue([In] int lHandle, out double lfTemperature);
        [TypeLibFunc(0x440), DispId(0x2b), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetCertificationDate([In] int lHandle, out int lDate);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x2c)]
        public virtual extern int GetAccuracySpec([In] int lHandle, out double pAccuracy);
        /// <summary>
        /// DispIds jump here from 0x2c to 100. Late-bound callers locate members by DispId rather
        /// than by position in this class, so each id must stay unique.
        /// </summary>
        [DispId(100), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetCurrentStatus([In] int lHandle);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x65), TypeLibFunc(0x440)]
        public virtual extern int FlashEraseSector([In] int lHandle, [In] int nSector);
        /// <summary>
        /// The file name crosses as a BSTR, and bBrowse is an int flag passed alongside it.
        /// </summary>
        [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int FlashWriteFile([In] int lHandle, [In, MarshalAs(UnmanagedType.BStr)] string sFileName, [In] int bBrowse);
        [TypeLibFunc(0x440), DispId(0x67), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int StartLoader([In] int lHandle);
        [TypeLibFunc(0x440), DispId(0x68), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int RebootDSP([In] int lHandle);
        /// <summary>
        /// The caller allocates the uint buffer. [Out] makes the marshaler copy the native contents
        /// back into that array after the call, so its existing contents are not meant as input.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x69), TypeLibFunc(0x440)]
        public virtual extern int ReadDspMemoryBytes([In] int lHandle, [Out, MarshalAs(UnmanagedType.LPArray, SizeConst=0x400, SizeParamIndex=0)] uint[] uBuffer, [In] int lAddress, [In] int lSize);
        [TypeLibFunc(0x440), DispId(0x6a), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int StartSerind([In] int lHandle);
        /// <summary>
        /// Vendor, product and revision ids come back as unsigned 16-bit values through out ushort.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x6b), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetVendorId([In] int lHandle, out ushort uId);
        [DispId(0x6c), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int GetProductId([In] int lHandle, out ushort uId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6d), TypeLibFunc(0x440)]
        public virtual extern int GetRevisionId([In] int lHandle, out ushort uRevision);
        [DispId(110), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int GetNodeStatus([In] int lHandle, [In] int nNode, out int lStatus);
        [TypeLibFunc(0x440), DispId(0x6f), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ClearNodeStatus([In] int lHandle, [In] int nNode, out int lStatus);
        /// <summary>
        /// Returns one word as an out int, whereas ReadDspMemoryBytes fills a caller-supplied
        /// buffer.
        /// </summary>
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x70)]
        public virtual extern int ReadDspMemorySingleWord([In] int lHandle, [In] int lAddress, out int lValue);
        /// <summary>
        /// The marshaler fills the struct after the call, so the managed layout of PositionPacket3
        /// must match what the server writes.
        /// </summary>
        [DispId(0x71), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ReadRawDevice([In] int lHandle, out PositionPacket3 theRawData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x72), TypeLibFunc(0x440)]
        public virtual extern int ResetNodeReference([In] int lHandle, [In] int nNode);
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x73)]
        public virtual extern int SetHandleLed([In] int lHandle, [In] int nSet);
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(0x74)]
        public virtual extern int Set485DeviceActive([In] int lHandle, [In] int lActive);
        [DispId(0x75), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Get485DeviceActive([In] int lHandle, out int lActive);
        [TypeLibFunc(0x440), DispId(0x76), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int EnableEncoderCountReset([In] int lHandle, [In] int nNode);
        [DispId(0x77), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int EnableRawEventAngles([In] int lHandle, [In] int bEnable);
        /// <summary>
        /// The encoder is picked by nEncoderIndex, and its serial number returns as a BSTR
        /// converted to a managed string.
        /// </summary>
        [TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall), DispId(120)]
        public virtual extern int GetEncoderSerialNumber([In] int lHandle, [In] int nEncoderIndex, [MarshalAs(UnmanagedType.BStr)] out string sSerialNumber);
        /// <summary>
        /// [In] on the ref parameter limits marshaling of the input packet to the inbound
        /// direction. The computed packet comes back separately through theOutRawData, and
        /// bApplyCorrections is an int flag.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x79), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int ComputePositionFromOriginalPacket([In] int lHandle, [In] int bApplyCorrections, [In] ref PositionPacket3 theInRawData, out PositionPacket3 theOutRawData);
        /// <summary>
        /// The status struct is filled as an out parameter. bForceUpdate and nIndex are plain ints
        /// passed before it.
        /// </summary>
        [DispId(0x7a), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetTransferCaseStatus([In] int lHandle, [In] int bForceUpdate, [In] int nIndex, out TransferCaseStatus ptrStatus);
        /// <summary>
        /// Returns void and takes no handle, so no status code comes back to check.
        /// </summary>
        [DispId(0x7b), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void KillServer();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x7c)]
        public virtual extern void HaveLoaderStay([In] int lHandle);
        [TypeLibFunc(0x440), DispId(0x7d), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int DebugFunc([In] int lDeviceHandle, [In] int nFuncIndex, [In] int nFuncParam);
        /// <summary>
        /// Takes no device handle. It works only on the FindCircleArray passed by reference and
        /// returns six doubles through out parameters.
        /// </summary>
        [DispId(0x7e), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440)]
        public virtual extern int FindCircle([In] ref FindCircleArray theData, out double lfP, out double lfA, out double lfCa, out double lfCb, out double lfR, out double lf2Sig);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x7f), TypeLibFunc(0x440)]
        public virtual extern int GetArmCalibration([In] int lHandle, out double lfCalibrationSigma);
        /// <summary>
        /// Void with only an int mask, so no result is reported back to the caller.
        /// </summary>
        [TypeLibFunc(0x440), DispId(0x80), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void CheckLookUpTable([In] int lMask);
        /// <summary>
        /// Declared after 0x80 but carrying DispIds 0x2d through 0x30. UnmanagedType.Struct on an
        /// object marshals it as a VARIANT, so the caller must check the runtime type of pSNs
        /// before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x2d)]
        public virtual extern void GetSerialNumbers([MarshalAs(UnmanagedType.Struct)] out object pSNs);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x440), DispId(0x2e)]
        public virtual extern int IsRail([In] int lHandle);
        /// <summary>
        /// Outputs follow the same order and types as the inputs of SetRailInfo, so rail data read
        /// here can be written back field for field.
        /// </summary>
        [DispId(0x2f), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int GetRailInfo([In] int lHandle, out double dI, out double dJ, out double dK, out double dTapeScale, out double d2Sigma, out double dMaxError, out int StartMark, out int EndMark, out double dTemperature, out int lCalDate);
        /// <summary>
        /// Inputs mirror the outputs of GetRailInfo, from the three direction doubles dI, dJ and dK
        /// through lCalDate.
        /// </summary>
        [DispId(0x30), TypeLibFunc(0x440), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int SetRailInfo([In] int lHandle, [In] double dI, [In] double dJ, [In] double dK, [In] double dTapeScale, [In] double d2Sigma, [In] double dMaxError, [In] int StartMark, [In] int EndMark, [In] double dTemperature, [In] int lCalDate);
    }
}
