/*
 * Declares AMT SKU kinds, major version codes and system power states. Each enum starts at Unknown
 * = 0, so a field that has not been assigned reads as Unknown.
 */
using System.Management;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Security;


namespace MelsaVex.Helper.Utility
{
    public enum AMTSKU
    {
        Unknown = 0,
        IntelAMT,
        IntelStandardManageability,
        IntelLevelIIIManageability
    }
    
    public enum enumMajorVersion
    {
        Unknown = 0,
        ITD10,
        ITD11,
        ITD15,
        ITD16
    }

    public enum SystemPowerState
    {
        Unknown = 0,
        DC,             /*on battery*/
        AC              /*on AC*/
    }      
}
