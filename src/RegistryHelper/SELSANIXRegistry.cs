/*
 * Exposes Windows registry constants (the predefined root key handles and the standard
 * access-right masks) plus ready-made SELSANIXRegistryKey objects for five roots. Each root is
 * wrapped twice: the plain set passes false as the second constructor argument, and the
 * Native-prefixed set passes true.
 */
using System;

namespace MelsaVex.Helper.RegistryHelper
{
	public class SELSANIXRegistry
	{
		public static UIntPtr HKEY_CLASSES_ROOT = (UIntPtr)0x80000000u;
		public static UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001u;
		public static UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002u;
		public static UIntPtr HKEY_USERS = (UIntPtr)0x80000003u;
		public static UIntPtr HKEY_CURRENT_CONFIG = (UIntPtr)0x80000005u;

		/// <summary>
		/// These are the decimal forms of the hex masks noted beside them. The WOW64 bits do not
		/// overlap the other masks, so OR-ing one in adds it, e.g. KEY_READ | KEY_WOW64_64KEY =
		/// 131097 + 256 = 131353.
		/// </summary>
		public static int KEY_ALL_ACCESS = 983103; // (0x000F003F)
		public static int KEY_READ = 131097; // (0x00020019)
		public static int KEY_WOW64_32KEY = 512; // (0x00000200)
		public static int KEY_WOW64_64KEY = 256; // (0x00000100)
		public static int KEY_WRITE = 131078; // (0x00020006)

		/// <summary>
		/// Static initializers run in textual order, so the HKEY_ fields above must stay declared
		/// before these keys, or the keys would be built from zero handles.
		/// </summary>
		public static readonly SELSANIXRegistryKey ClassesRoot = new SELSANIXRegistryKey(HKEY_CLASSES_ROOT, false);
		public static readonly SELSANIXRegistryKey CurrentConfig = new SELSANIXRegistryKey(HKEY_CURRENT_CONFIG, false);
		public static readonly SELSANIXRegistryKey CurrentUser = new SELSANIXRegistryKey(HKEY_CURRENT_USER, false);
		public static readonly SELSANIXRegistryKey LocalMachine = new SELSANIXRegistryKey(HKEY_LOCAL_MACHINE, false);
		public static readonly SELSANIXRegistryKey Users = new SELSANIXRegistryKey(HKEY_USERS, false);
		public static readonly SELSANIXRegistryKey NativeClassesRoot = new SELSANIXRegistryKey(HKEY_CLASSES_ROOT, true);
		public static readonly SELSANIXRegistryKey NativeCurrentConfig = new SELSANIXRegistryKey(HKEY_CURRENT_CONFIG, true);
		public static readonly SELSANIXRegistryKey NativeCurrentUser = new SELSANIXRegistryKey(HKEY_CURRENT_USER, true);
		public static readonly SELSANIXRegistryKey NativeLocalMachine = new SELSANIXRegistryKey(HKEY_LOCAL_MACHINE, true);
		public static readonly SELSANIXRegistryKey NativeUsers = new SELSANIXRegistryKey(HKEY_USERS, true);

		/// <summary>
		/// The constructor does nothing; every member of the class is static.
		/// </summary>
		public SELSANIXRegistry()
		{

		}
	}
}
