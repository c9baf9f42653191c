/*
 * Error and warning code enums with four values each, plus a struct carrying an export's success
 * flag, message and elapsed time.
 */
namespace R2GCommon
{
    public enum ErrorCode
    {
        EC001000 = 0,
        EC002000 = 1,
        EC003000 = 2,
        EC004000 = 3
    }
    public enum WarningCode
    {
        WC001000 = 0,
        WC002000 = 1,
        WC003000 = 2,
        WC004000 = 3
    }

    public struct ExportResult
    {
        public bool bResult;
        public string info;
        public string useTime;
    }
}
