/*
 * OK is 0 and the generic Error is -1. The other values name specific failures carried in Result
 * fields.
 */
namespace TzPbsComm
{
    public enum TzPbsCommResult
    {
        OK = 0,
        ErrorScannerNotConnected = 1,
        ErrorTuboscanSetupInTezetIncorrect = 2,
        TezetModuleLicenseMissing = 3,
        MSGConfigurationInvalid = 4,
        UserDidNotClearWorkspace = 5,
        ErrorReadingTTXML = 6,
        Error = -1
    }
}
