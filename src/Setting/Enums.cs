/*
 * Declares firewall setting status, numbered 0 to 2, and a user mode where 2 means Unknown.
 */
using System.Xml.Serialization;
using System.Security;
using System.Security.Permissions;

namespace MelsaVex.Helper.Setting
{
    public enum EnumFirewallSettingStatus
    {
        NotAvailable = 0,
        Disabled = 1,
        Enabled = 2
    }

    public enum HVPUserMode
    {
        EveryUser = 0,
        CurrentUser = 1,
        Unknown = 2
    }
}
