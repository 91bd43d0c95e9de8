/*
 * Declares the value types used for compliance levels, security application status, business-hour
 * and power-status kinds, watchdog states, event severities and configuration changes; none of
 * them carries behaviour. Several enums fix their numbers explicitly, using negative values for
 * special cases, powers of two for watchdog states and severities, and 255 for an unknown power
 * status. Any code that stores or compares these numbers depends on existing members keeping their
 * values.
 */
using System;
using System.Security;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Security.Permissions;

namespace MelsaVex.Helper.DataObject
{
    #region Enum
    /// <summary>
    /// Green is 0, and Yellow and Red follow as 1 and 2, so values rise with the level, while Gray
    /// and NotSupport sit below zero.
    /// </summary>
    public enum ComplianceRuleLevel
    {
        Gray = -2,
        NotSupport = -1,
        Green = 0,
        Yellow,
        Red
    }

    [Serializable]
    public enum WindowsFirewallStatus
    {
        Unknown = 0,
        WindowsFirewallEnabled,
        WindowsFirewallDisabled,
        NotAllConnectionsFiltered
    }

    public enum HVBizHourType
    {
        NormalBizHours = 0,
        ExtendedNormalBizHours,
        NormalWeekendBizHours,
        ExendedNormalWeekendBizHours,
        CustomBizHours,
    }

    /// <summary>
    /// Members without an explicit value count up from 0, so PolicyChangedAndDisabled is 19.
    /// Inserting a member in the middle renumbers every member after it, but Unknown stays fixed at
    /// 255.
    /// </summary>
    public enum HVPowerStatusType
    {
        Started = 0,            
        Running,                
        Suspend,                
        Resume,                 
        Stopped,                
        Shutdown,               
        SystemTimeChanged,      
        ConfigChanged,          
        PolicyEnabled,          
        PolicyDisabled,         
        PolicyChangedAndDisabled2Enabled,   
        PolicyChangedAndEnabled2Disabled,   
        TimezoneChanged,        
        AC2DC,                  
        DC2AC,                  
        None,
        PolicyAssigned,
        PolicyRemoved,
        PolicyChangedAndEnabled,
        PolicyChangedAndDisabled,
        Unknown = 255           
    }

    [Serializable]
    public enum ApplicationType
    {
        Unknown = 0,        // default value
        ITDService = 1,
        Firewall = 2,
        AntiVirus = 3,
        AntiSpyware = 4,
        AdvancedApp = 5
    }

    /// <summary>
    /// Each value is a distinct bit (1, 2, 4, 8, 16) and no member is 0, so a default WatchdogState
    /// holds a value that matches no name.
    /// </summary>
    [Serializable]
    public enum WatchdogState
    {
        NotStarted = 1,
        Stopped = 2,
        Running = 4,
        Expired = 8,
        Suspended = 0x10,
    }

    /// <summary>
    /// OutofDate is 2 and comes before Enabled at 3 here, whereas AntiVirusStatus puts OutofDate at
    /// 4, after Enabled.
    /// </summary>
    [Serializable]
    public enum FirewallStatus
    {
        NoFirewall = 0,
        FirewallDisabled,
        FirewallOutofDate,
        FirewallEnabled,
        Unknown
    }

    [Serializable]
    public enum AntiVirusStatus
    {
        Unknown = 0,
        NoAntiVirus,
        AntiVirusDisabled,
        AntiVirusEnabled,
	AntiVirusOutofDate
    }

    [Serializable]
    public enum AntiSpywareStatus
    {
        /// <summary>
        /// NotSupport at 1 pushes NoAntiSpyware to 2, unlike NoAntiVirus at 1, so like-named states
        /// differ in number between the two enums.
        /// </summary>
        Unknown = 0,
        NotSupport,
        NoAntiSpyware,
        AntiSpywareDisabled,
        AntiSpywareOutofDate,
        AntiSpywareEnabled,
    }

    /// <summary>
    /// Severities from Monitor to NonRecoverable are single bits from 1 to 32, and unspecified is
    /// the zero default.
    /// </summary>
    [Serializable]
    public enum EventSeverity
    {
        /// <summary>
        /// default value
        /// </summary>
        unspecified = 0,            	        
        /// <summary>
        /// General monitoring for unexpected events
        /// </summary>
        Monitor = 1,                            
        /// <summary>
        /// Informative reporting for a successful event
        /// </summary>
        Information = 2,                        
        /// <summary>
        /// Disk volume availability is recovered
        /// </summary>
        OK = 4,                                 
        /// <summary>
        /// Possible operational threatening event
        /// </summary>
        Warning = 8,                            
        /// <summary>
        /// Immediate operation attention
        /// </summary>
        Critical = 16,      // Immediate operation attention
        /// <summary>
        /// IPMI defined event
        /// </summary>
        NonRecoverable = 32,
    }

    /// <summary>
    /// Predefined Alert configuration types
    /// </summary>
    [Serializable]
    public enum ConfigChangeType
    {
        /// <summary>
        /// Members take 0 to 6 in declared order, so Changed is the default value of a
        /// ConfigChangeType.
        /// </summary>
        Changed,            
        Enabled,           
        Disabled,            
        EnableChange,        
        DisableChange,       
        MonitorStart,        
        MonitorStop         
    }

    #endregion
}
