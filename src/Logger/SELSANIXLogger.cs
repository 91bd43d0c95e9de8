/*
 * Process-wide logger that formats a message and sends it down the recorder chain: console,
 * debugger, file, event log. Every Log call first reloads LogTarget and LogLevel from the registry
 * key RegistrySettingCatalog.LogRoot under HKLM, so registry values override anything set through
 * the properties. Without the key, the level becomes LOGFATAL and the target 0, which writes
 * nowhere. A message is recorded only when its level compares at or above the configured one, and
 * failures while formatting or recording are swallowed.
 */
using System;
using MelsaVex.Helper.Constant;
using Microsoft.Win32;


namespace MelsaVex.Helper.Logger 
{
    public class SELSANIXLogger 
    {
        /// <summary>
        /// Created on the first GetLogger call and reused afterwards.
        /// </summary>
        static SELSANIXLogger myLogger = null;

        Recorder myRecorder;

        /// <summary>
        /// Bit mask passed to the recorder chain to pick its sinks.
        /// </summary>
        int logtarget = 0;

        SELSANIXLogLevel loglevel = SELSANIXLogLevel.LOGFATAL;

        SELSANIXLogger()
        {
            myRecorder = new ConsoleRecorder().SetNext(new DebugRecorder().SetNext(new FileRecorder("SELSANIXLog").SetNext(new SystemEventRecorder())));
        }

        string GetDescription(SELSANIXLogLevel level) 
        {
            switch (level)
            {
                case SELSANIXLogLevel.LOGINFO:
                    return "INFO";
                case SELSANIXLogLevel.LOGWARNING:
                    return "WARNING";
                case SELSANIXLogLevel.LOGDEBUG:
                    return "DEBUG";
                case SELSANIXLogLevel.LOGERROR:
                    return "ERROR";
                case SELSANIXLogLevel.LOGFATAL:
                    return "FATAL";
                default:
                    return "";
            }
        }

        #region PublicInterface
        /// <summary>
        /// Passes Clear down the chain; only the file recorder deletes anything.
        /// </summary>
        public void Clear()
        {
            myRecorder.Clear();
        }

        public static SELSANIXLogger GetLogger()
        {
            if (myLogger == null)
            {
                myLogger = new SELSANIXLogger();
            }
            return myLogger;
        }

        public SELSANIXLogLevel LogLevel
        {
            set 
            {
                loglevel = value;
            }
            get 
            {
                return loglevel;
            }
        }

        public int LogTarget
        {
            set 
            {
                logtarget = value;
            }

            get 
            {
                return logtarget;
            }
        }


        public void Log(SELSANIXLogLevel level, string moduleName, string format, params object[] args)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistrySettingCatalog.LogRoot);
            if (key != null)
            {
                object regValue = key.GetValue("LogTarget");
                if (regValue != null)
                {
                    // The registry value must be a DWORD, since it is unboxed directly to int.
                    logtarget = (int)regValue;
                }
                
                regValue = key.GetValue("LogLevel");
                if (regValue != null)
                {
                    int templevel = (int)regValue;
                    // Registry levels 0 to 4 map to INFO, DEBUG, WARNING, ERROR and FATAL; any
                    // other number keeps the current level.
                    switch (templevel)
                    { 
                        
                        case 0:
                            loglevel = SELSANIXLogLevel.LOGINFO;
                            break;
                        case 1:
                            loglevel = SELSANIXLogLevel.LOGDEBUG;
                            break;
                        case 2:
                            loglevel = SELSANIXLogLevel.LOGWARNING;
                            break;
                        case 3:
                            loglevel = SELSANIXLogLevel.LOGERROR;
                            break;
                        case 4:
                            loglevel = SELSANIXLogLevel.LOGFATAL;
                            break;
                        default: break;
                    }
                }
                
                key.Close();
            }
            else
            {
                loglevel = SELSANIXLogLevel.LOGFATAL;
                logtarget = 0;
            }

            try
            {
                if (level >= loglevel)
                {
                    DateTime nowtime = DateTime.Now;
                    string timestr = nowtime.ToString();

                    // The line reads time, level name, the process name cut at its first dot
                    // joined to moduleName, then the formatted text. For example, Service.exe
                    // logging from HVMessageEncoder gives Service.HVMessageEncoder.
                    string moduleNameCombo = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
                    int dotIndex = moduleNameCombo.IndexOf(".");
                    if (dotIndex != -1)
                    {
                        moduleNameCombo = moduleNameCombo.Substring(0, dotIndex);
                    }

                    moduleNameCombo = moduleNameCombo + "." + moduleName;
                    string printline = timestr + " " + GetDescription(level) + " " + moduleNameCombo + " " + string.Format(format, args);

                    myRecorder.Record(printline, logtarget);
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion
    }
}
