/*
 * Declares a COM interface through which managed code calls a native server that opens and reads
 * measuring devices, and that also exposes probe, rail, firmware, flash and memory-access
 * operations. Nothing here runs managed code: the runtime routes each call through the object's
 * vtable and marshals the arguments. Because no InterfaceType attribute is given, the interface
 * binds as dual, so early-bound calls use slot positions that follow declaration order, after the
 * seven IUnknown and IDispatch slots. Most methods take an int handle first; Open and
 * OpenFirstDetected return an int, and Close takes one. No member uses PreserveSig, so a failing
 * HRESULT surfaces as a COMException rather than as a return value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MiroRio
{
    /// <summary>
    /// The Guid is the interface ID the runtime passes to QueryInterface when a runtime-callable
    /// wrapper is cast to this type. If the COM object does not answer for it, the cast throws
    /// InvalidCastException instead of returning a usable reference.
    /// </summary>
    [Guid("B2CE13D2-2A3B-45EC-916C-532E9ED9DC5D")]
    [TypeLibType(4176)]
    [ComImport]
    public interface IFAROConnectPoint3
    {
        /// <summary>
        /// The serial number goes out as a BSTR, and the int result is the method's logical return
        /// value, not the HRESULT. With Open in the first declared position, it occupies vtable
        /// slot 7, right after the three IUnknown and four IDispatch slots. Inserting any member
        /// above it would shift every slot below.
        /// </summary>
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1)]
        int Open([In][MarshalAs(UnmanagedType.BStr)] string bstrSerialNumber);

        /// <summary>
        /// Like every other member here, a failing HRESULT from Close raises an exception. A caller
        /// cannot rely on a negative int result alone to learn about transport or server failures.
        /// </summary>
        [DispId(2)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int Close([In] int lHandle);

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int GetErrorStatus([In] int lHandle);

        /// <summary>
        /// All 19 outputs come back in one call: 14 doubles (six pose values, seven E values and a
        /// temperature), then five ints starting with the timestamp. The positional order must
        /// match the native signature exactly, because the marshaler maps arguments by position and
        /// not by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(4)]
        int ReadDevice([In] int lHandle, out double lfX, out double lfY, out double lfZ, out double lfA, out double lfB, out double lfC, out double lfE1, out double lfE2, out double lfE3, out double lfE4, out double lfE5, out double lfE6, out double lfE7, out double lfTemperature, out int lTimeStamp, out int nEndStops, out int nButtons, out int nErrors, out int nWaiting);

        /// <summary>
        /// The server returns a BSTR, which the marshaler converts to a managed string and then
        /// frees. The caller does not release anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5)]
        [TypeLibFunc(1088)]
        int GetSerialNumber([In] int lHandle, [MarshalAs(UnmanagedType.BStr)] out string sSerialNumber);

        /// <summary>
        /// This flag, like every Enable and bEnable argument in this interface, is a plain 4-byte
        /// int rather than a bool. Whatever integer the caller passes reaches the server unchanged.
        /// </summary>
        [TypeLibFunc(1088)]
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int EnableReferenceDlg([In] int lHandle, [In] int bEnable);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int EnableMouseMove([In] int lHandle, [In] int bEnable);

        [TypeLibFunc(1088)]
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int EnableErrorDlg([In] int lHandle, [In] int bEnable);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(9)]
        [TypeLibFunc(1088)]
        int GetUsbConnectionStatus([In] int lHandle);

        /// <summary>
        /// The device count arrives through the out parameter, separate from the int result. A
        /// caller has to read nDevices rather than treat the return value as the count.
        /// </summary>
        [DispId(10)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetNumberOfDevices(out int nDevices);

        [DispId(11)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int OpenFirstDetected();

        /// <summary>
        /// Enumerate is indexed from the caller's side. GetMaxEnumerateIndex, declared further
        /// down, is the member in this interface that reports an upper index for such a loop.
        /// </summary>
        [DispId(12)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int Enumerate([In] int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrName);

        [TypeLibFunc(1088)]
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int SetHandleOfDeviceAboutToBeAdvised([In] int lHandle);

        /// <summary>
        /// This method has the same outputs as GetProbeByIndex, but with the roles swapped: the
        /// name goes in and the index nIndex comes out last. Reading both by position with one
        /// shared helper would misalign the two int fields at the end.
        /// </summary>
        [DispId(14)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetProbeByName([In] int lHandle, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, out double lfX, out double lfY, out double lfZ, out double lfDiameter, out double lf2SigmaError, out double lfMaxError, out int lDebounce, out int lAuxiliary, out double lfTemperature, out double lfTempCoeff, out int lCalibrationTimeDate, out int nIndex);

        /// <summary>
        /// The name comes back as a freed-by-marshaler string, followed by the same numeric fields,
        /// in the same order, that SetProbeByIndex accepts. Values read here can therefore be
        /// written back argument for argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(15)]
        int GetProbeByIndex([In] int lHandle, [In] int nIndex, [MarshalAs(UnmanagedType.BStr)] out string bstrName, out double lfX, out double lfY, out double lfZ, out double lfDiameter, out double lf2SigmaError, out double lfMaxError, out int lDebounce, out int lAuxiliary, out double lfTemperature, out double lfTempCoeff, out int lCalibrationTimeDate);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(16)]
        int GetMaxProbeIndex([In] int lHandle);

        [TypeLibFunc(1088)]
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetMaxEnumerateIndex();

        [TypeLibFunc(1088)]
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int EnableProbe([In] int lHandle, [In] int bEnable);

        [DispId(19)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int SetUnitScale([In] int lHandle, [In] double lfUnitScale);

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int SetAuxiliaryProbe([In] int lHandle, [In] int nIndex, [In] int bEnable, [In] int lDebounce);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(21)]
        int GetUnitScale([In] int lHandle, out double lfUnitScale);

        /// <summary>
        /// One call both applies the new limit and reports the old one through lPreviousMax. That
        /// gives a caller the value it needs to restore the setting later without a separate Get
        /// call first.
        /// </summary>
        [TypeLibFunc(1088)]
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int SetMaxEventUpdatesPerSecond([In] int lHandle, [In] int lMaxUpdates, out int lPreviousMax);

        [DispId(23)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetMaxEventUpdatesPerSecond([In] int lHandle, out int lMaxUpdates);

        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(24)]
        int GetFirmwareVersion([In] int lHandle, out int nProductId, out int nFirmwareVersion);

        [TypeLibFunc(1088)]
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetCalibrationDate([In] int lHandle, out int lDate);

        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int GetMachineMode([In] int lHandle, out int nMode);

        /// <summary>
        /// Sensitivity, axis flip and back-button mode are sent as three separate ints.
        /// GetMouseParameters returns them in the same order, so the two calls pair up
        /// positionally.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(27)]
        int SetMouseParameters([In] int lHandle, [In] int lSensitivity, [In] int nFlipAxis, [In] int nBackButtonMode);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(28)]
        [TypeLibFunc(1088)]
        int GetMouseParameters([In] int lHandle, out int lSensitivity, out int nFlipAxis, out int nBackButtonMode);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(29)]
        [TypeLibFunc(1088)]
        int SetMachineMode([In] int lHandle, [In] int nMode);

        /// <summary>
        /// The 14 arguments mirror GetProbeByIndex's outputs in order, with the name third. Every
        /// field must be supplied even when only one value changes, so the usual pattern is to read
        /// the entry, alter the field and pass the whole set back.
        /// </summary>
        [TypeLibFunc(1088)]
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int SetProbeByIndex([In] int lHandle, [In] int nIndex, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In] double lfX, [In] double lfY, [In] double lfZ, [In] double lfDiameter, [In] double lf2SigmaError, [In] double lfMaxError, [In] int lDebounce, [In] int lAuxiliary, [In] double lfTemperature, [In] double lfTempCoeff, [In] int lCalibrationTimeDate);

        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int SetCurrentProbeByIndex([In] int lHandle, [In] int nProbeIndex);

        [DispId(32)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetCurrentProbeIndex([In] int lHandle, out int nCurrentProbeIndex);

        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int GetAuxiliaryProbe([In] int lHandle, [In] int nIndex, out int bEnable, out int lDebounce);

        [TypeLibFunc(1088)]
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetNumberOfJoints([In] int lHandle);

        [TypeLibFunc(1088)]
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetBatteryVoltage([In] int lHandle, out double lfVoltage, out double lfCurrent, out double lfPercentRemaining);

        [TypeLibFunc(1088)]
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetRawTemperature([In] int lHandle, [In] int nIndex, out double lfTemperature);

        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int SetStressStopsEnable([In] int lHandle, [In] int bEnable);

        /// <summary>
        /// bSaveSetting travels as an int flag next to the multiplier. GetStressStopsMultiplier
        /// returns only the multiplier, not whether it was saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(38)]
        int SetStressStopsMultiplier([In] int lHandle, [In] double lfMultiplier, [In] int bSaveSetting);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(39)]
        int GetStressStopsMultiplier([In] int lHandle, out double lfMultiplier);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(40)]
        [TypeLibFunc(1088)]
        int GetStressStopsEnable([In] int lHandle, out int bEnable);

        /// <summary>
        /// This member's handle argument is named lDevice rather than lHandle. It is still passed
        /// the same way, as an int by value.
        /// </summary>
        [DispId(41)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int AreStressStopsAvailable([In] int lDevice);

        [DispId(42)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetProbeTemperatureSensorValue([In] int lHandle, out double lfTemperature);

        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(43)]
        int GetCertificationDate([In] int lHandle, out int lDate);

        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(44)]
        int GetAccuracySpec([In] int lHandle, out double pAccuracy);

        /// <summary>
        /// DispIds jump from 44 to 100 here. DispIds only affect late-bound IDispatch calls, while
        /// this interface's early-bound slots follow declaration order, so the gap does not create
        /// empty vtable slots.
        /// </summary>
        [DispId(100)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetCurrentStatus([In] int lHandle);

        [TypeLibFunc(1088)]
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int FlashEraseSector([In] int lHandle, [In] int nSector);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(102)]
        int FlashWriteFile([In] int lHandle, [In][MarshalAs(UnmanagedType.BStr)] string sFileName, [In] int bBrowse);

        [DispId(103)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int StartLoader([In] int lHandle);

        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int RebootDSP([In] int lHandle);

        /// <summary>
        /// The caller must allocate uBuffer before the call. Because it is marked [Out] only, its
        /// contents are not meant to be sent to the server, only filled on return. lAddress and
        /// lSize go by value and are not checked against the array's length by any code shown here.
        /// </summary>
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(105)]
        int ReadDspMemoryBytes([In] int lHandle, [Out][MarshalAs(UnmanagedType.LPArray, SizeConst = 1024, SizeParamIndex = 0)] uint[] uBuffer, [In] int lAddress, [In] int lSize);

        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int StartSerind([In] int lHandle);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(107)]
        [TypeLibFunc(1088)]
        int GetVendorId([In] int lHandle, out ushort uId);

        [TypeLibFunc(1088)]
        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetProductId([In] int lHandle, out ushort uId);

        [DispId(109)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetRevisionId([In] int lHandle, out ushort uRevision);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(110)]
        int GetNodeStatus([In] int lHandle, [In] int nNode, out int lStatus);

        [DispId(111)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int ClearNodeStatus([In] int lHandle, [In] int nNode, out int lStatus);

        [TypeLibFunc(1088)]
        [DispId(112)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int ReadDspMemorySingleWord([In] int lHandle, [In] int lAddress, out int lValue);

        /// <summary>
        /// PositionPacket3 comes back by value through an out pointer. The struct's managed layout
        /// must match the native layout byte for byte, or the fields read back will be shifted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(113)]
        [TypeLibFunc(1088)]
        int ReadRawDevice([In] int lHandle, out PositionPacket3 theRawData);

        [DispId(114)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int ResetNodeReference([In] int lHandle, [In] int nNode);

        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(115)]
        int SetHandleLed([In] int lHandle, [In] int nSet);

        [TypeLibFunc(1088)]
        [DispId(116)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int Set485DeviceActive([In] int lHandle, [In] int lActive);

        [DispId(117)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int Get485DeviceActive([In] int lHandle, out int lActive);

        [DispId(118)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int EnableEncoderCountReset([In] int lHandle, [In] int nNode);

        [DispId(119)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int EnableRawEventAngles([In] int lHandle, [In] int bEnable);

        [TypeLibFunc(1088)]
        [DispId(120)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetEncoderSerialNumber([In] int lHandle, [In] int nEncoderIndex, [MarshalAs(UnmanagedType.BStr)] out string sSerialNumber);

        /// <summary>
        /// The input packet is passed by reference to avoid copying it, and a separate out packet
        /// receives the result. The same PositionPacket3 variable can be supplied for both, because
        /// each is a distinct marshaled argument. bApplyCorrections is an int flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(121)]
        [TypeLibFunc(1088)]
        int ComputePositionFromOriginalPacket([In] int lHandle, [In] int bApplyCorrections, [In] ref PositionPacket3 theInRawData, out PositionPacket3 theOutRawData);

        /// <summary>
        /// bForceUpdate and nIndex are ints, and the status is returned into a TransferCaseStatus
        /// struct. That struct's layout must match the server's.
        /// </summary>
        [DispId(122)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetTransferCaseStatus([In] int lHandle, [In] int bForceUpdate, [In] int nIndex, out TransferCaseStatus ptrStatus);

        /// <summary>
        /// KillServer, HaveLoaderStay and CheckLookUpTable return void, so the only sign of failure
        /// is an exception raised from the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(123)]
        [TypeLibFunc(1088)]
        void KillServer();

        [TypeLibFunc(1088)]
        [DispId(124)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void HaveLoaderStay([In] int lHandle);

        /// <summary>
        /// Unlike the other members, the handle here is named lDeviceHandle. The function index and
        /// parameter are passed straight through as ints.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(125)]
        [TypeLibFunc(1088)]
        int DebugFunc([In] int lDeviceHandle, [In] int nFuncIndex, [In] int nFuncParam);

        /// <summary>
        /// FindCircleArray is passed by reference as input. The six fitted values come back as
        /// doubles through out parameters, in the order listed.
        /// </summary>
        [DispId(126)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        int FindCircle([In] ref FindCircleArray theData, out double lfP, out double lfA, out double lfCa, out double lfCb, out double lfR, out double lf2Sig);

        [TypeLibFunc(1088)]
        [DispId(127)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetArmCalibration([In] int lHandle, out double lfCalibrationSigma);

        [DispId(128)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void CheckLookUpTable([In] int lMask);

        /// <summary>
        /// Although its DispId is 45, this member is declared 74th, so it sits at vtable slot 80 (7
        /// + 73). The last four members must stay after DispId 128 to keep early-bound calls on the
        /// right slots. The result arrives as a VARIANT that the marshaler converts to object, so
        /// the caller must cast it to whatever shape the server fills in.
        /// </summary>
        [TypeLibFunc(1088)]
        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetSerialNumbers([MarshalAs(UnmanagedType.Struct)] out object pSNs);

        /// <summary>
        /// IsRail reports through its int return value, not an out parameter. GetRailInfo and
        /// SetRailInfo below use the same handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(46)]
        [TypeLibFunc(1088)]
        int IsRail([In] int lHandle);

        /// <summary>
        /// The ten outputs are, in order, three direction components, tape scale, two error
        /// figures, two int marks, a temperature and an int date. SetRailInfo takes exactly these,
        /// in this order.
        /// </summary>
        [DispId(47)]
        [TypeLibFunc(1088)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        int GetRailInfo([In] int lHandle, out double dI, out double dJ, out double dK, out double dTapeScale, out double d2Sigma, out double dMaxError, out int StartMark, out int EndMark, out double dTemperature, out int lCalDate);

        /// <summary>
        /// Writing rail data requires all ten values, so callers typically read them with
        /// GetRailInfo first, then change the needed fields and pass the full set back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [TypeLibFunc(1088)]
        [DispId(48)]
        int SetRailInfo([In] int lHandle, [In] double dI, [In] double dJ, [In] double dK, [In] double dTapeScale, [In] double d2Sigma, [In] double dMaxError, [In] int StartMark, [In] int EndMark, [In] double dTemperature, [In] int lCalDate);
    }
}
