/*
 * Lists log levels from LOGINFO at 0 up to LOGFATAL at 4.
 */
namespace MelsaVex.Helper.Logger
{
    public enum SELSANIXLogLevel
    {
        LOGINFO,
        LOGDEBUG,
        LOGWARNING,
        LOGERROR,
        LOGFATAL
    }
}
