/*
 * Creates and caches one firewall helper per process. GetFwMgr picks VistaPlusFirewallMgr on OS
 * major version 6 or later and XPFirewallMgr otherwise. The LMS path, read from the registry, is
 * what the derived EnableLMSService overrides register.
 */
using System;
using NetFwTypeLib;
using MelsaVex.Helper.Setting;
using MelsaVex.Helper.Constant;

namespace MelsaVex.Helper.Utility
{
    /// <summary>
    /// Base class for controlling firewall behavior
    /// </summary>
    public class FirewallMgr
    {
        /// <summary>
        /// Created on the first GetFwMgr call and reused after that.
        /// </summary>
        private static FirewallMgr _fwMgr;
        protected INetFwMgr m_NetFwMgr;

        protected string LMS
        {
            get
            {
                string lmsFile = string.Empty;
                try
                {
                    // Item is empty, so the catalog is the full key path; a missing or non-string
                    // value yields null.
                    String AMTPath = RegistrySettingMethod.GetValue(RegistrySettingCatalog.IntelAMT, String.Empty, "InstallPath") as String;
                    if (!string.IsNullOrEmpty(AMTPath))
                    {
                        // An install path "C:\\X" gives "C:\\X\\LMS\\LMS.exe"; the path stays
                        // empty when there is no install path.
                        lmsFile = AMTPath + "\\LMS\\LMS.exe";
                    }
                }
                catch (Exception)
                {
                    lmsFile = string.Empty;
                }

                return lmsFile;
            }
        }

        static FirewallMgr()
        {
            
        }
        /// <summary>
        /// Constructor of FwMgr
        /// </summary>
        public FirewallMgr()
        {

        }

        /// <summary>
        /// Create firewall obj according to os version
        /// </summary>
        /// <returns>object of FwMgr</returns>
        public static FirewallMgr GetFwMgr() 
        {
            if( _fwMgr == null ) 
            {
                if( Environment.OSVersion.Version.Major >= 6 ) 
                {
                    _fwMgr = new VistaPlusFirewallMgr();
                }
                else
                {
                    _fwMgr = new XPFirewallMgr();
                }
            }
            return _fwMgr;
        }

        public virtual bool EnableLMSService()
        {
            // The base has no behavior of its own; each derived class overrides this method.
            throw new Exception("The method should be implemented by derived class!");
        }
    }
}
