/*
 * Tests the registry wrappers on a scratch tree under HKLM: SELSANIXRegistryKey access rights in
 * the default and native views, RegistrySettingMethod's catalog-plus-item paths for set, get,
 * delete and enumerate, and an XML export of a key tree imported into another catalog. xUnit
 * builds a fresh instance per test and calls Dispose after it, so every test ends by deleting the
 * whole scratch tree.
 */
using System;
using System.Xml;
using MelsaVex.Helper.RegistryHelper;
using MelsaVex.Helper.Setting;
using Microsoft.Win32;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class RegistryTests : IDisposable
    {
        const string TestRoot = @"SOFTWARE\SELSANIXHelperTests";

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(TestRoot, false);
        }

        [Fact]
        public void RegistryKeyCreatesSetsGetsAndDeletesValuesInBothViews()
        {
            // Both views run the same steps on the same path; the tree is deleted at the end of
            // each pass so the second starts from nothing.
            foreach (SELSANIXRegistryKey root in new[] { SELSANIXRegistry.LocalMachine, SELSANIXRegistry.NativeLocalMachine })
            {
                string path = TestRoot + @"\Key";
                SELSANIXRegistryKey created = root.CreateSubKey(path);
                created.SetValue("Number", 7, RegistryValueKind.DWord);
                created.SetValue("Text", "seven", RegistryValueKind.String);
                created.Close();

                Assert.Null(root.OpenSubKey(path + @"\Missing"));
                // A KEY_READ handle returns null for an absent value and refuses writes with
                // UnauthorizedAccessException.
                SELSANIXRegistryKey readOnly = root.OpenSubKey(path, SELSANIXRegistry.KEY_READ);
                Assert.Equal(7, readOnly.GetValue("Number"));
                Assert.Null(readOnly.GetValue("Absent"));
                Assert.Throws<UnauthorizedAccessException>(() => readOnly.SetValue("Number", 8, RegistryValueKind.DWord));
                // OpenSubKey without an access argument is read-only too, so deletes through it
                // are refused.
                Assert.Throws<UnauthorizedAccessException>(() => root.OpenSubKey(path).DeleteValue("Text"));

                SELSANIXRegistryKey writable = root.OpenSubKey(path, SELSANIXRegistry.KEY_ALL_ACCESS);
                writable.DeleteValue("Text");
                // Deleting a value that is already gone must not throw.
                writable.DeleteValue("Text");
                writable.Close();
                Assert.Null(root.OpenSubKey(path).GetValue("Text"));
                Registry.LocalMachine.DeleteSubKeyTree(TestRoot, false);
            }
        }

        [Fact]
        public void SettingMethodsSetGetDeleteAndEnumerate()
        {
            string catalog = TestRoot + @"\Settings\";
            Assert.Null(RegistrySettingMethod.GetValue(catalog, "Item", "Value"));
            Assert.True(RegistrySettingMethod.SetValue(catalog, "Item", "Value", 5));
            Assert.True(RegistrySettingMethod.SetValue(catalog, "Item", "Name", "text"));
            Assert.Equal(5, RegistrySettingMethod.GetValue(catalog, "Item", "Value"));
            // Names are sorted before comparing so the check does not depend on enumeration order;
            // the key name is compared ignoring case.
            Assert.Equal(new[] { "Name", "Value" }, Sorted(RegistrySettingMethod.EnumValues(catalog, "Item")));
            Assert.Equal("Item", Assert.Single(RegistrySettingMethod.EnumKeys(catalog, "")), ignoreCase: true);

            Assert.True(RegistrySettingMethod.DeleteValue(catalog, "Item", "Value"));
            Assert.Null(RegistrySettingMethod.GetValue(catalog, "Item", "Value"));
            // Deleting from a missing item key still reports true, while enumerating it yields
            // null rather than an empty array.
            Assert.True(RegistrySettingMethod.DeleteValue(catalog, "NoSuchItem", "Value"));
            Assert.Null(RegistrySettingMethod.EnumKeys(catalog, "NoSuchItem"));
        }

        [Fact]
        public void ExportedTreeImportsIntoAnotherCatalog()
        {
            string source = TestRoot + @"\Source\";
            string target = TestRoot + @"\Target\";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(source))
            {
                key.SetValue("Int", 42, RegistryValueKind.DWord);
                key.SetValue("Long", 1L << 40, RegistryValueKind.QWord);
                key.SetValue("Text", "hello", RegistryValueKind.String);
                key.SetValue("Bytes", new byte[] { 0, 1, 255 }, RegistryValueKind.Binary);
                key.SetValue("Lines", new[] { "one", "two" }, RegistryValueKind.MultiString);
                using (RegistryKey child = key.CreateSubKey(@"Child\Grandchild"))
                {
                    child.SetValue("Deep", "down", RegistryValueKind.String);
                }
            }

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("settings");
            doc.AppendChild(node);
            // An empty value name exports the whole source key, every value kind and the
            // Child\Grandchild subkey, under the settings element.
            Assert.True(RegistrySettingMethod.ExportValue(source, "", ref doc, ref node));
            Assert.True(RegistrySettingMethod.ImportValue(target, doc.OuterXml));

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(target))
            {
                Assert.Equal(42, key.GetValue("Int"));
                Assert.Equal(1L << 40, key.GetValue("Long"));
                Assert.Equal("hello", key.GetValue("Text"));
                Assert.Equal(new byte[] { 0, 1, 255 }, key.GetValue("Bytes"));
                Assert.Equal(new[] { "one", "two" }, key.GetValue("Lines"));
                // Only Child sits directly under the target; Grandchild is nested below it as in
                // the source.
                Assert.Equal("Child", Assert.Single(key.GetSubKeyNames()), ignoreCase: true);
            }
            Assert.Equal("down", RegistrySettingMethod.GetValue(target, @"Child\Grandchild", "Deep"));

            // A single exported value, outside any group, lands in the catalog itself.
            XmlDocument single = new XmlDocument();
            XmlElement singleNode = single.CreateElement("settings");
            single.AppendChild(singleNode);
            Assert.True(RegistrySettingMethod.ExportValue(source, "Int", ref single, ref singleNode));
            Assert.True(RegistrySettingMethod.ImportValue(TestRoot + @"\Single\", single.OuterXml));
            Assert.Equal(42, RegistrySettingMethod.GetValue(TestRoot + @"\Single\", "", "Int"));

            // Truncated XML makes the import return false instead of throwing.
            Assert.False(RegistrySettingMethod.ImportValue(target, "<settings><setting"));
        }

        static string[] Sorted(string[] names)
        {
            // Sorts in place with ordinal comparison and returns the same array.
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }
    }
}
