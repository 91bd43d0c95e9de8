/*
 * Declares event registration results and event kinds, each numbered from zero in declared order.
 */
using System.Management;
using System.ServiceProcess;
using MelsaVex.Helper.DataObject;

namespace MelsaVex.Provider.Event
{
    public enum EventRegisterResult
    {
        Success = 0,
        NotSupportEvent,
        Registered,
        NotRegistered
    }

    public enum SELSANIXEventType
    {
        USBEvent = 0,
        AutoUpdate,
        SecurityAppMonitor,
        ITDService
    }
}
