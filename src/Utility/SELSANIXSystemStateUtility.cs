/*
 * Reports whether the machine runs on mains or battery power by querying WMI battery objects. One
 * ManagementScope for the local CIMV2 namespace is created on first use and shared by all later
 * calls, with a lock around its creation and reconnection; the query itself runs outside the lock.
 * Any WMI or conversion error is logged and gives Unknown.
 */
namespace MelsaVex.Helper.Utility
{
    using System;
    using MelsaVex.Helper.Logger;
    using System.Management;
    using System.Security.Principal;
    using System.ServiceProcess;

    public class SELSANIXSystemStateUtility
    {
        private static ManagementScope m_CIMV2Scope;
        private static object lockCIMV2Scope = new object();
        public static SystemPowerState PowerState
        {
            get
            {
                try
                {
                    lock (lockCIMV2Scope)
                    {
                        if (m_CIMV2Scope == null)
                        {
                            m_CIMV2Scope = new ManagementScope(@"\root\CIMV2", null);
                            m_CIMV2Scope.Connect();
                        }

                        // A shared scope that has lost its connection is reconnected before the
                        // query uses it.
                        if (!m_CIMV2Scope.IsConnected)
                        {
                            m_CIMV2Scope.Connect();
                        }
                    }
                 
                    System.Management.ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Battery");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(m_CIMV2Scope, query))
                    using (ManagementObjectCollection objectCollection = searcher.Get())
                    {
                        // With no battery the loop never runs and the result stays AC.
                        SystemPowerState powerState = SystemPowerState.AC; // by default, it is on AC. 
                        foreach (ManagementObject o in objectCollection)
                        {
                            // A missing BatteryStatus cannot be unboxed to ushort and throws,
                            // ending in the catch with Unknown.
                            ushort battery_status = (ushort)o["BatteryStatus"];
                            switch (battery_status)
                            {
                                case 1: // Discharging
                                case 4: // Low
                                case 5: // Critical
                                    powerState = SystemPowerState.DC;
                                    break;
                                default:
                                    break;
                            }

                            // One battery in a listed state settles DC, so the scan stops; other
                            // codes leave the state unchanged.
                            if (powerState == SystemPowerState.DC)
                            {
                                break;
                            }
                        }

                        return powerState;
                    }
                }
                catch (Exception ex)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR,
                                                 "SELSANIXSystemStateUtility.PowerState",
                                                 "Failed to query Power state: {0}", ex.Message);
                    return SystemPowerState.Unknown;
                }
            }
        }
    }
} 
