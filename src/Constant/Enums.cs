using System;
using System.Security;
using System.Security.Permissions;

namespace MelsaVex.Helper.Constant
{
    /// <summary>
    /// Each member is a distinct bit so features combine with |; a new feature needs the next free
    /// bit, 0x200.
    /// </summary>
    [Flags]
    public enum ITDUsage
    {
        HardwareAsset = 0x1,
        SoftwareAsset = 0x2,
        HarddiskUsage = 0x4,
        SecurityCenter = 0x8,
        UsbBlocking = 0x10,
        PowerUsage = 0x20,
        AgentPresence = 0x40,
        AmtHardwareAsset = 0x80,
        Backup = 0x100,

        /// <summary>
        /// Equals 0xF, the four data-collection bits only.
        /// </summary>
        SET_LEGACY = HardwareAsset | SoftwareAsset | HarddiskUsage | SecurityCenter,
        SET_AMT = AgentPresence | AmtHardwareAsset,
        /// <summary>
        /// Equals 0x1EF: every feature bit except UsbBlocking.
        /// </summary>
        SET_REST_AMT = HardwareAsset | SoftwareAsset | HarddiskUsage | SecurityCenter | PowerUsage | AgentPresence | AmtHardwareAsset | Backup,
        /// <summary>
        /// Equals 0x12F: SET_REST_AMT without the two AMT bits.
        /// </summary>
        SET_REST_NONEAMT = HardwareAsset | SoftwareAsset | HarddiskUsage | SecurityCenter | PowerUsage | Backup,
        /// <summary>
        /// Equals 0x1FF, all nine feature bits.
        /// </summary>
        SET_BEST_AMT = HardwareAsset | SoftwareAsset | HarddiskUsage | SecurityCenter | UsbBlocking | PowerUsage | AgentPresence | AmtHardwareAsset | Backup, //data collection + policy management + AMT Feature + Backup
        /// <summary>
        /// Equals 0x13F: SET_BEST_AMT without the two AMT bits.
        /// </summary>
        SET_BEST_NONEAMT = HardwareAsset | SoftwareAsset | HarddiskUsage | SecurityCenter | UsbBlocking | PowerUsage | Backup,       //data collection + policy management + Backup
    }

    public enum enumEventSeverity
    {
        Critical=0,
        Warning,
        Information,
        Unknown,                
    }

    public enum ITDSKU
    {
        LEGACY = 0,
        BEST,
        REST
    }

    public enum PSkuErrorCode
    {
        OK = 0,
        AMT,
        SKU,
        ITDSERVICENOTAVALIBLE
    }


    public enum AmtErrorCode
    {        
        ERROR_SUCCESS = 0,                              
        UNKNOWN,                                       
        NOT_SUPPORT,                                    
        NOT_ITD_SUPPORTED_AMT_VERSION,
        DISABLED,
        DRIVER_NOTPRESENT,
        NOT_CONFIGURED,
        STATIC_IP,
        MONITOR_PASSWORD_CHANGED,
        LMS_NOT_AVALIABLE,
        AMT_WILL_BE_ENABLED_BY_UPDATE_FW,
        AMT_WIRED_NOT_CONNECTED                          
    }

    public enum AutoupdatingSetting
    {
        /// <summary>
        /// Negative values report a check outcome rather than an update mode.
        /// </summary>
        CheckFailed = -2,
        NotConfigured = -1,
        NeverCheckforUpdates = 1,       // Never check for updates (not recommended)    
        AutoCheckforUpdatesOnly,        //Automatic: check for updates ~ but let me choose whether to download and install them
        AutoDownloadUpdatesOnly,        //Automatic: download updates ~ but let me choose whether to install them
        InstallUpdatesAutomatically     // Automatic: install updates as soon as they come available
    }

    /// <summary>
    /// Negative values report a check outcome; 0 and up are drive states.
    /// </summary>
    public enum BitLockerSetting
    {
        CheckFailed = -2,
        NotConfigured = -1,
        Disabled = 0,
        Enabled = 1,
        NotSupport = 2,
        UnsuitableDriveConfiguration = 3
    }
}
