using System;
using NetFwTypeLib;
using MelsaVex.Helper.Setting;

namespace MelsaVex.Helper.Utility
{
    /// <summary>
    /// This class defines some method of control firewall behavior for XP
    /// </summary>
    public class XPFirewallMgr : FirewallMgr
    {
        /// <summary>
        /// Entries are kept in both the standard and domain profiles, so LMS is allowed on either
        /// kind of network.
        /// </summary>
        protected INetFwProfile m_StandardNetProfile;
        protected INetFwProfile m_DomainNetProfile;
        /// <summary>
        /// this string means the rule name of itd lms service in xp firewall
        /// </summary>
        protected readonly string ITDLmsServiceXp = "ITDLmsServiceXp";

        /// <summary>
        /// Constructor for XP FW
        /// </summary>
        public XPFirewallMgr()
        {
            // Created through COM from the HNetCfg.FwMgr ProgID. A failure here throws out of the
            // constructor and so out of GetFwMgr.
            m_NetFwMgr = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
            m_StandardNetProfile = m_NetFwMgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_TYPE_STANDARD);
            m_DomainNetProfile = m_NetFwMgr.LocalPolicy.GetProfileByType(NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_TYPE_DOMAIN);
        }

        /// <summary>
        /// Call this method to set lms service rule in xp firewall
        /// </summary>
        /// <returns>true or false</returns>
        public override bool EnableLMSService()
        {
            string lmsfile = this.LMS;
            // Without an install path there is nothing to authorize, so no profile is touched.
            if (string.IsNullOrEmpty(lmsfile))
            {
                return false;
            }

            //Remove ITD firewall rule if any
            RemoveRuleInProfile(m_StandardNetProfile, ITDLmsServiceXp, lmsfile);
            RemoveRuleInProfile(m_DomainNetProfile, ITDLmsServiceXp, lmsfile);
            //add new rules
            bool bStandardAdded = AddRuleInProfile(m_StandardNetProfile, ITDLmsServiceXp, lmsfile);
            bool bDomainAdded = AddRuleInProfile(m_DomainNetProfile, ITDLmsServiceXp, lmsfile);

            // True only when both profiles accepted the new entry. A partial add is not rolled
            // back.
            return bStandardAdded && bDomainAdded;
        }


        /// <summary>
        /// Call this method to add firewall rule in specific profile
        /// </summary>
        /// <param name="fwProfile">INetFwProfile, the profile of firewall, this can be retrived by INetFwMgr</param>
        /// <param name="name">Name of the rule attached to the authorized application</param>
        /// <param name="image">The process name. The name of the application or service.</param>
        protected bool AddRuleInProfile(INetFwProfile fwProfile, string name, string image)
        {
            bool bRet = true;
            try
            {
                // Any COM failure while building or adding the entry gives false instead of
                // throwing.
                INetFwAuthorizedApplication app = (INetFwAuthorizedApplication)Activator.CreateInstance(
                    Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
                app.Name = name;
                app.ProcessImageFileName = image;
                app.Enabled = true;

                fwProfile.AuthorizedApplications.Add(app);
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }

        
        /// <summary>
        /// Call this method to remove a firewall rule in specific profile
        /// </summary>
        /// <param name="fwProfile">INetFwProfile, the profile of firewall, this can be retrived by INetFwMgr</param>
        /// <param name="name">Name of the rule attached to the authorized application</param>
        /// <param name="image">The process name. The name of the application or service.</param>
        protected bool RemoveRuleInProfile(INetFwProfile fwProfile, string name, string image)
        {
            bool bRet = true;
            try
            {
                // Authorized applications are removed by image path, so name plays no part here.
                fwProfile.AuthorizedApplications.Remove(image);
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }
    }

}
