/*
 * Wraps Microsoft.Win32.RegistryKey: a base hive is opened from a raw predefined key handle, and
 * each opened or created subkey comes back wrapped, or as null when the registry gives none.
 */
using System;
using Microsoft.Win32;

namespace MelsaVex.Helper.RegistryHelper
{
	public class SELSANIXRegistryKey
	{
		private RegistryKey key;

		public SELSANIXRegistryKey(UIntPtr hKey, bool native)
		{
			// The handle value becomes the hive; for example, 0x80000002 as an int is
			// RegistryHive.LocalMachine. native picks the 64-bit view.
			key = RegistryKey.OpenBaseKey((RegistryHive)unchecked((int)hKey.ToUInt32()), native ? RegistryView.Registry64 : RegistryView.Default);
		}

		private SELSANIXRegistryKey(RegistryKey subKey)
		{
			key = subKey;
		}

		private static SELSANIXRegistryKey Wrap(RegistryKey subKey)
		{
			return (subKey == null) ? null : new SELSANIXRegistryKey(subKey);
		}

		public SELSANIXRegistryKey OpenSubKey(string name)
		{
			return Wrap(key.OpenSubKey(name));
		}

		public SELSANIXRegistryKey OpenSubKey(string name, int access)
		{
			// Opens writable only when every KEY_WRITE bit is set in access; any other mask opens
			// read-only.
			return Wrap(key.OpenSubKey(name, (access & SELSANIXRegistry.KEY_WRITE) == SELSANIXRegistry.KEY_WRITE));
		}

		public SELSANIXRegistryKey CreateSubKey(string name)
		{
			return Wrap(key.CreateSubKey(name));
		}

		public object GetValue(string name)
		{
			return key.GetValue(name);
		}

		public void SetValue(string name, object value, RegistryValueKind kind)
		{
			key.SetValue(name, value, kind);
		}

		public void DeleteValue(string name)
		{
			key.DeleteValue(name, false);
		}

		public void Close()
		{
			key.Close();
		}
	}
}
