// Stand-in for PlatformDetectionWrapper, Intel's platform detection and AMT provisioning layer.
// This machine has no Intel AMT: the platform is unknown (unsupported), AMT and LMS are off and
// SkuErrorCode is AmtErrorCode.NOT_SUPPORT (2); only a test's own call changes them.
// The IP address calls answer from this machine's network interfaces.
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace PlatformDetectionWrapper
{
    public enum HV_ERROR
    {
        HV_ERROR_NONE = 0,
        HV_ERROR_PLATFORM_NOT_SUPPORTED
    }

    public enum PlatformValue
    {
        HV_PLATFORM_UNKNOWN = 0,
        HV_PLATFORM_BEST,
        HV_PLATFORM_REST
    }

    public class PlatformDetection
    {
        public static PlatformValue Platform { get; set; }

        public HV_ERROR ValidateItdPlatform()
        {
            return (Platform == PlatformValue.HV_PLATFORM_UNKNOWN) ? HV_ERROR.HV_ERROR_PLATFORM_NOT_SUPPORTED : HV_ERROR.HV_ERROR_NONE;
        }

        public PlatformValue QueryPlatformType()
        {
            return Platform;
        }
    }

    public class AmtProvUtility
    {
        static AmtProvUtility()
        {
            SkuErrorCode = 2;
        }

        public static bool IsAMTEnabled { get; set; }

        public static bool IsLocalAMTEnabled { get; set; }

        public static int SkuErrorCode { get; set; }

        public static int GetLocalIpAddrs(StringBuilder ipList)
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation address in ni.GetIPProperties().UnicastAddresses)
                {
                    ipList.Append(address.Address.ToString()).Append(';');
                }
            }
            return 0;
        }

        public static bool IsLoopbackIp(string ip)
        {
            IPAddress address;
            return IPAddress.TryParse(ip, out address) && IPAddress.IsLoopback(address);
        }

        public static bool IsLocalIP(string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address) || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return false;
            }
            byte[] target = address.GetAddressBytes();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation info in ni.GetIPProperties().UnicastAddresses)
                {
                    if (info.Address.AddressFamily != AddressFamily.InterNetwork || info.IPv4Mask == null)
                    {
                        continue;
                    }
                    byte[] local = info.Address.GetAddressBytes();
                    byte[] mask = info.IPv4Mask.GetAddressBytes();
                    bool same = true;
                    for (int i = 0; i < 4; i++)
                    {
                        same = same && ((local[i] & mask[i]) == (target[i] & mask[i]));
                    }
                    if (same)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
