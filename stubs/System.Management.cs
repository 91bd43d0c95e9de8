// Stand-in for WMI (System.Management). Mono's System.Management throws NotImplementedException
// for every call, so these classes answer the WQL queries that SELSANIXHelper makes
// ("SELECT ... FROM Class [WHERE Prop='value']") from this machine's own data.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ConnectionOptions
    {
    }

    public class ManagementScope
    {
        private bool connected;

        /// <summary>
        /// The path and options are ignored, and Connect only sets the flag that IsConnected
        /// returns; the real ManagementScope connects to the WMI namespace the path names.
        /// </summary>
        public ManagementScope(string path, ConnectionOptions options)
        {
        }

        public bool IsConnected
        {
            get { return connected; }
        }

        public void Connect()
        {
            connected = true;
        }
    }

    public class ObjectQuery
    {
        internal string queryString;

        public ObjectQuery(string query)
        {
            queryString = query;
        }
    }

    public class ManagementObject
    {
        private IDictionary properties;

        internal ManagementObject(IDictionary properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            // A property the instance lacks gives null here, while the real indexer throws a
            // ManagementException.
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void Dispose()
        {
            // the stand-in holds no WMI query handle to release
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static Dictionary<string, IDictionary[]> testInstances = new Dictionary<string, IDictionary[]>(StringComparer.OrdinalIgnoreCase);
        private static Regex wql = new Regex(@"^\s*SELECT\s+.+?\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'(.*)')?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private string query;

        /// <summary>
        /// Both constructors ignore the scope, unlike the real searcher, which runs the query in
        /// that scope's namespace.
        /// </summary>
        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query.queryString;
        }

        /// <summary>
        /// For tests: the instances that a class answers with; null gives back this machine's own.
        /// </summary>
        public static void SetInstances(string className, params IDictionary[] instances)
        {
            lock (testInstances)
            {
                if (instances == null)
                {
                    testInstances.Remove(className);
                }
                else
                {
                    testInstances[className] = instances;
                }
            }
        }

        /// <summary>
        /// Only SELECT ... FROM Class with at most one WHERE Prop='value' is understood, and any
        /// other query throws ArgumentException rather than a ManagementException. The selected
        /// property list is ignored, so each result keeps every property its instance holds,
        /// whereas real WMI returns only the selected ones.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match m = wql.Match(query);
            if (!m.Success)
            {
                throw new ArgumentException("Invalid query: " + query);
            }
            List<ManagementObject> result = new List<ManagementObject>();
            foreach (IDictionary instance in GetInstances(m.Groups[1].Value))
            {
                if (m.Groups[2].Success)
                {
                    object value = instance[m.Groups[2].Value];
                    if (value == null || value.ToString() != m.Groups[3].Value.Replace(@"\\", @"\"))
                    {
                        continue;
                    }
                }
                result.Add(new ManagementObject(instance));
            }
            return new ManagementObjectCollection(result);
        }

        public void Dispose()
        {
            // the stand-in holds no WMI query handle to release
        }

        private static IDictionary[] GetInstances(string className)
        {
            lock (testInstances)
            {
                IDictionary[] instances;
                if (testInstances.TryGetValue(className, out instances))
                {
                    return instances;
                }
            }

            List<IDictionary> list = new List<IDictionary>();
            switch (className.ToLowerInvariant())
            {
                case "win32_computersystem":
                    list.Add(Instance("Name", Environment.MachineName));
                    break;
                case "win32_computersystemproduct":
                    if (File.Exists("/etc/machine-id"))
                    {
                        list.Add(Instance("UUID", new Guid(File.ReadAllText("/etc/machine-id").Trim()).ToString().ToUpperInvariant()));
                    }
                    break;
                case "win32_operatingsystem":
                    Hashtable os = Instance("Name", Environment.OSVersion.VersionString + "|" + Environment.SystemDirectory + @"|\Device\Harddisk0\Partition1");
                    os["Version"] = Environment.OSVersion.Version.ToString();
                    list.Add(os);
                    break;
                case "win32_physicalmedia":
                    list.Add(Instance("Tag", @"\\.\PHYSICALDRIVE0"));
                    list[0]["SerialNumber"] = FirstDiskSerial();
                    break;
                case "win32_battery":
                    if (Directory.Exists("/sys/class/power_supply"))
                    {
                        foreach (string supply in Directory.GetDirectories("/sys/class/power_supply"))
                        {
                            if (ReadTrimmed(Path.Combine(supply, "type")) == "Battery")
                            {
                                list.Add(Instance("BatteryStatus", BatteryStatus(ReadTrimmed(Path.Combine(supply, "status")))));
                            }
                        }
                    }
                    break;
            }
            return list.ToArray();
        }

        private static Hashtable Instance(string name, object value)
        {
            Hashtable instance = new Hashtable();
            instance[name] = value;
            return instance;
        }

        private static ushort BatteryStatus(string status)
        {
            switch (status)
            {
                case "Discharging":
                    return 1;
                case "Charging":
                    return 6;
                case "Full":
                    return 3;
                default:
                    return 2;
            }
        }

        private static string FirstDiskSerial()
        {
            if (Directory.Exists("/sys/block"))
            {
                string[] disks = Directory.GetDirectories("/sys/block");
                Array.Sort(disks, StringComparer.Ordinal);
                foreach (string disk in disks)
                {
                    string serial = ReadTrimmed(Path.Combine(disk, "serial"));
                    if (serial == "")
                    {
                        serial = ReadTrimmed(Path.Combine(disk, Path.Combine("device", "serial")));
                    }
                    if (serial != "")
                    {
                        return serial;
                    }
                }
            }
            return "";
        }

        private static string ReadTrimmed(string file)
        {
            try
            {
                return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    public class ManagementDateTimeConverter
    {
        /// <summary>
        /// Converts a DMTF datetime, yyyyMMddHHmmss.ffffff followed by the offset from UTC
        /// in minutes (+UUU or -UUU), to local time.
        /// </summary>
        public static DateTime ToDateTime(string dmtfDate)
        {
            if (dmtfDate == null || dmtfDate.Length != 25 || (dmtfDate[21] != '+' && dmtfDate[21] != '-'))
            {
                throw new ArgumentOutOfRangeException("dmtfDate");
            }
            DateTime time = DateTime.ParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            int offset = int.Parse(dmtfDate.Substring(22, 3), CultureInfo.InvariantCulture);
            if (dmtfDate[21] == '-')
            {
                offset = -offset;
            }
            return DateTime.SpecifyKind(time.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
        }
    }
}
