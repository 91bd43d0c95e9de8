/*
 * Tests the machine identity, network, battery and certificate-revocation helpers. Fake WMI
 * instances are fed through ManagementObjectSearcher.SetInstances, and the answers are read back
 * from SELSANIXUtility, SELSANIXClient and SELSANIXSystemStateUtility. Those classes keep their
 * first answers in static fields, so every test starts and ends with ProcessCaches.Reset. Dispose
 * also clears the instances of each WMI class a test may have set. Registry tests remove what they
 * create in finally blocks so reruns start from the same state, while the user and address test
 * reads the real machine.
 */
using System;
using System.Collections;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using MelsaVex.Helper.Client;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.Setting;
using MelsaVex.Helper.Utility;
using Microsoft.Win32;
using PlatformDetectionWrapper;
using Xunit;

namespace SELSANIXHelper.Tests
{
    /// <summary>SELSANIXUtility and SELSANIXClient keep their answers for the process; tests start them afresh.</summary>
    static class ProcessCaches
    {
        /// <summary>
        /// Puts each cached field back to the value the tests treat as not yet computed, so the
        /// next call reads the current instances again.
        /// </summary>
        public static void Reset()
        {
            SetUtilityField("SystemUUID", Guid.Empty);
            SetUtilityField("SystemStrongUUID", String.Empty);
            SetUtilityField("computerName", "LocalHost");
            SetUtilityField("platformSku", 0);
            SELSANIXClient.ITDClientID = "";
        }

        static void SetUtilityField(string name, object value)
        {
            // Reaches the private static field by reflection; if a name no longer matches a field,
            // GetField returns null and SetValue throws NullReferenceException, failing every test
            // at setup.
            typeof(SELSANIXUtility).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }

    public class SystemInfoTests : IDisposable
    {
        const string Uuid = "4C4C4544-0042-3510-8052-B4C04F4B4331";
        static readonly string[] WmiClasses = { "Win32_ComputerSystem", "Win32_ComputerSystemProduct", "Win32_OperatingSystem", "Win32_PhysicalMedia", "Win32_Battery" };

        public SystemInfoTests()
        {
            // Runs before each test, since xUnit creates a new instance of the class for every
            // test.
            ProcessCaches.Reset();
        }

        public void Dispose()
        {
            // Clears every class a test can set, so one test's fake machine cannot answer in the
            // next.
            foreach (string wmiClass in WmiClasses)
            {
                ManagementObjectSearcher.SetInstances(wmiClass, null);
            }
            // Reset after clearing instances, so answers cached during this test do not outlive
            // it.
            ProcessCaches.Reset();
        }

        /// <summary>
        /// Builds one WMI instance from alternating property names and values: Instance("Name",
        /// "TESTHOST") gives { Name = TESTHOST }. An odd count throws IndexOutOfRangeException on
        /// the last name.
        /// </summary>
        static Hashtable Instance(params object[] namesAndValues)
        {
            Hashtable instance = new Hashtable();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                instance[namesAndValues[i]] = namesAndValues[i + 1];
            }
            return instance;
        }

        /// <summary>
        /// Sets the product UUID, the operating system's Name and Version, and the disk list;
        /// Win32_ComputerSystem and Win32_Battery are left as they are. In these tests the OS name
        /// carries the system partition's device path after '|' separators.
        /// </summary>
        static void Machine(string osName, string osVersion, params Hashtable[] disks)
        {
            ManagementObjectSearcher.SetInstances("Win32_ComputerSystemProduct", Instance("UUID", Uuid));
            ManagementObjectSearcher.SetInstances("Win32_OperatingSystem", Instance("Name", osName, "Version", osVersion));
            ManagementObjectSearcher.SetInstances("Win32_PhysicalMedia", disks);
        }

        [Fact]
        public void ClientIdIsTheStrongUuidOfTheSystemDisk()
        {
            // The device path names Harddisk1, so the expected serial is the one tagged
            // PHYSICALDRIVE1, not drive 0; it is trimmed and upper-cased, giving the lowercase
            // UUID + "$WD-123;".
            Machine(@"Debian|/usr|\Device\Harddisk1\Partition2", "6.1.0",
                Instance("Tag", @"\\.\PHYSICALDRIVE0", "SerialNumber", "other"),
                Instance("Tag", @"\\.\PHYSICALDRIVE1", "SerialNumber", " wd-123 "));

            Assert.Equal(Uuid.ToLower() + "$WD-123;", SELSANIXClient.GetID());
        }

        [Fact]
        public void ClientIdFallsBackToAGuidKeptInTheRegistry()
        {
            // An OS name without '|' parts names no system disk, so GetID cannot build a strong
            // UUID and must fall back.
            Machine("no disk named", "6.1.0");
            // Removes any ID left by an earlier run, so the assertions see a newly made GUID.
            RegistrySettingMethod.DeleteValue(RegistrySettingCatalog.CommonSetting, "", SELSANIXClient.ClientIDString);
            try
            {
                string id = SELSANIXClient.GetID();

                Assert.True(SELSANIXUtility.IsValidUUID(id));
                Assert.Equal(id, RegistrySettingMethod.GetValue(RegistrySettingCatalog.CommonSetting, "", SELSANIXClient.ClientIDString));
                // Clearing the caches makes the second GetID read the registry again; getting the
                // same id proves it was stored there and not only cached.
                ProcessCaches.Reset();
                Assert.Equal(id, SELSANIXClient.GetID());
            }
            finally
            {
                RegistrySettingMethod.DeleteValue(RegistrySettingCatalog.CommonSetting, "", SELSANIXClient.ClientIDString);
            }
        }

        [Fact]
        public void CertRevocationSettingMapsTheSoftwarePublishingState()
        {
            // Remembered so the finally block deletes the key only if this test created it.
            bool existed = Registry.CurrentUser.OpenSubKey(WindowsSubKey.SoftwarePublishing) != null;
            Registry.CurrentUser.CreateSubKey(WindowsSubKey.SoftwarePublishing).Close();
            try
            {
                SELSANIXClient.IsCheckCertRevocation = true;
                // true is stored as this State value under the current user's software publishing
                // key.
                Assert.Equal(146432, Registry.CurrentUser.OpenSubKey(WindowsSubKey.SoftwarePublishing).GetValue("State"));
                Assert.True(SELSANIXClient.IsCheckCertRevocation);
                SELSANIXClient.IsCheckCertRevocation = false;
                // Setting null after false leaves the stored State at the false value, as the next
                // assertion shows.
                SELSANIXClient.IsCheckCertRevocation = null;
                Assert.Equal(146944, Registry.CurrentUser.OpenSubKey(WindowsSubKey.SoftwarePublishing).GetValue("State"));
                Assert.False(SELSANIXClient.IsCheckCertRevocation);
                // A State that is neither mapped value reads back as null.
                Registry.CurrentUser.OpenSubKey(WindowsSubKey.SoftwarePublishing, true).SetValue("State", 1);
                Assert.Null(SELSANIXClient.IsCheckCertRevocation);

                SELSANIXClient.IsChangedCheckCertRevocationSetting = true;
                Assert.True(SELSANIXClient.IsChangedCheckCertRevocationSetting);
                SELSANIXClient.IsChangedCheckCertRevocationSetting = false;
                Assert.False(SELSANIXClient.IsChangedCheckCertRevocationSetting);
            }
            finally
            {
                if (!existed)
                {
                    // throwOnMissingSubKey false keeps cleanup from failing when the key is
                    // already gone.
                    Registry.CurrentUser.DeleteSubKeyTree(WindowsSubKey.SoftwarePublishing, false);
                }
                // Removes the SoftwarePublishingSettingsChanged value, if any, without throwing
                // when it is missing, so reruns start without it.
                Registry.CurrentUser.OpenSubKey(RegistrySettingCatalog.SettingRoot, true).DeleteValue("SoftwarePublishingSettingsChanged", false);
            }
        }

        [Fact]
        public void UuidsAndComputerNameComeFromTheMachineInstances()
        {
            // The disk serial is given in byte-string form; the strong UUID below expects it as
            // WD12.
            string serial = "2020202020202020202020202020202044573231";
            Machine(@"Windows|C:\Windows|\Device\Harddisk0\Partition1", "6.0.6002", Instance("Tag", @"\\.\PHYSICALDRIVE0", "SerialNumber", serial));
            ManagementObjectSearcher.SetInstances("Win32_ComputerSystem", Instance("Name", "TESTHOST"));

            Assert.Equal(new Guid(Uuid), SELSANIXUtility.GetLocalSystemUUID());
            // Case does not matter: the lowercase form of the upper-case Uuid still matches.
            Assert.True(SELSANIXUtility.IsLocalUUID(Uuid.ToLower()));
            Assert.False(SELSANIXUtility.IsLocalUUID(Guid.NewGuid().ToString()));
            Assert.True(SELSANIXUtility.IsValidUUID(Uuid));
            // An all-zero GUID is rejected even though it parses.
            Assert.False(SELSANIXUtility.IsValidUUID(Guid.Empty.ToString()));
            Assert.False(SELSANIXUtility.IsValidUUID("not a uuid"));

            string strong = SELSANIXUtility.GetLocalSystemStrongUUID();
            // A strong UUID is the lowercase UUID, '$', the converted serial and ';'.
            Assert.Equal(Uuid.ToLower() + "$WD12;", strong);
            Assert.True(SELSANIXUtility.IsValidStrongUUID(strong));
            Assert.True(SELSANIXUtility.IsLocalStrongUUID(strong.ToUpper()));
            // Rejected without the $serial; part, and rejected when the UUID part is all zero.
            Assert.False(SELSANIXUtility.IsValidStrongUUID(Uuid));
            Assert.False(SELSANIXUtility.IsValidStrongUUID(Guid.Empty + "$SERIAL;"));
            // The same UUID with another serial is not local.
            Assert.False(SELSANIXUtility.IsLocalStrongUUID(Uuid + "$OTHER;"));

            Assert.Equal("TESTHOST", SELSANIXUtility.GetLocalComputerName());
        }

        [Fact]
        public void ByteStringsSwapEachPairOfBytes()
        {
            Assert.Equal("ABCD", SELSANIXUtility.ByteStringToString("42414443"));
            // Input that is not hex pairs comes back unchanged, and empty input stays empty.
            Assert.Equal("zz", SELSANIXUtility.ByteStringToString("zz"));
            Assert.Equal("", SELSANIXUtility.ByteStringToString(""));
        }

        [Fact]
        public void ChassisAndBatteryTellALaptop()
        {
            // The chassis string "(10)" counts as a laptop with no battery, "(2)" only with a
            // battery, and "(3)" not even with one.
            Assert.True(SELSANIXUtility.IsLaptop("(10)", false));
            Assert.True(SELSANIXUtility.IsLaptop("(2)", true));
            Assert.False(SELSANIXUtility.IsLaptop("(2)", false));
            Assert.False(SELSANIXUtility.IsLaptop("(3)", true));
        }

        [Fact]
        public void UserDirectoryAndAddressesComeFromThisMachine()
        {
            // Reads the real machine, so it needs the built SELSANIXHelper.dll beside the tests
            // and at least one IPv4 address that is neither loopback nor 169.254 link-local.
            Assert.Equal(Environment.UserName, SELSANIXUtility.GetCurrentLogonUserName());
            Assert.Equal(Environment.UserName.ToLower(), SELSANIXUtility.GetCurrentLogonUserNameInLower());
            Assert.True(File.Exists(Path.Combine(SELSANIXUtility.GetCurrentDirectory(), "SELSANIXHelper.dll")));
            Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, IPAddress.Parse(SELSANIXUtility.GetFirstIPAdress()).AddressFamily);

            ArrayList ips = SELSANIXUtility.GetLocalIPList();
            Assert.DoesNotContain("127.0.0.1", ips.ToArray());
            Assert.DoesNotContain("::1", ips.ToArray());
            string local = Array.Find((string[])ips.ToArray(typeof(string)), ip => ip.Contains(".") && !ip.StartsWith("169.254."));
            Assert.NotNull(local);
            Assert.True(SELSANIXUtility.IsLocalIP(local));
            Assert.True(SELSANIXUtility.IsLocalIP("127.0.0.1"));
            Assert.False(SELSANIXUtility.IsLocalIP("203.0.113.77"));
        }

        [Fact]
        public void PowerStateFollowsTheBattery()
        {
            // With no battery instance the state is AC; with batteries reporting status 6 and 1 it
            // is DC.
            ManagementObjectSearcher.SetInstances("Win32_Battery");
            Assert.Equal(SystemPowerState.AC, SELSANIXSystemStateUtility.PowerState);
            ManagementObjectSearcher.SetInstances("Win32_Battery", Instance("BatteryStatus", (ushort)6), Instance("BatteryStatus", (ushort)1));
            Assert.Equal(SystemPowerState.DC, SELSANIXSystemStateUtility.PowerState);
        }
    }
}
