using System.Runtime.InteropServices;


namespace MelsaVex.Helper.Utility
{
    /// <summary>
    /// This class defines some method of control firewall behavior for Vista
    /// </summary>
    public class VistaPlusFirewallMgr : FirewallMgr
    {
        /// <summary>
        /// Constructor for Vista and over
        /// </summary>
        public VistaPlusFirewallMgr()
        {
        }

        /// <summary>
        /// Call this method to set lms service rule in vista firewall
        /// </summary>
        /// <returns>true or false</returns>
        public override bool EnableLMSService()
        {
            // Null or empty LMS means no image path, so the native helper is never called and
            // false is returned.
            if (string.IsNullOrEmpty(this.LMS))
            {
                return false;
            }

            // The native helper signals success with zero; any other return code maps to false, so
            // callers never see the native error value.
            return SetLmsServiceThurVistaFirewall(this.LMS) == 0;
        }

        /// <summary>
        /// Native method that adds the lms service rule to the firewall
        /// </summary>
        [DllImport("SELSANIXCppHelper.dll", EntryPoint = "SetLmsServiceThurVistaFirewall", CharSet = CharSet.Unicode)]
        public static extern int SetLmsServiceThurVistaFirewall(string lmsImage);
    }
}
