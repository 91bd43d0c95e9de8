/*
 * Supplies a per-machine client identifier and reads and writes two per-user registry settings
 * about publisher certificate revocation checks. GetID computes the identifier once under a lock
 * and caches it in the static ITDClientID. It prefers the value from
 * SELSANIXUtility.GetLocalSystemStrongUUID and otherwise falls back to a GUID kept in the
 * local-machine registry, so the fallback ID survives restarts. IsCheckCertRevocation maps the
 * State value under the current user's software-publishing key to true, false or unknown.
 * IsChangedCheckCertRevocationSetting stores a separate flag under the settings root.
 */
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.Utility;
using MelsaVex.Helper.RegistryHelper;
using MelsaVex.Helper.Constant;
using Microsoft.Win32;
using System;

namespace MelsaVex.Helper.Client
{
    public class SELSANIXClient
    {
        public static string ClientIDString = "ClientID";
        /// <summary>
        /// Cache for GetID, where an empty value means not yet computed; GetID returns whatever
        /// non-empty value it holds without going back to the registry.
        /// </summary>
        public static string ITDClientID = "";
        /// <summary>
        /// SELSANIXMessageInspector sends this value as the ClientVersion header.
        /// </summary>
        public static string Version = "1.7";
        /// <summary>
        /// Guards the check-and-fill of ITDClientID so that concurrent first calls compute it only
        /// once.
        /// </summary>
        public static object lockThis = new Object();

        public static string GetID()
        {
            lock (lockThis)
            {
                if (string.IsNullOrEmpty(ITDClientID))
                {
                    string strLocalUuid = SELSANIXUtility.GetLocalSystemStrongUUID();
                    if (string.IsNullOrEmpty(strLocalUuid))
                    {
                        // A fresh GUID is made before the registry is read; it is kept only if no
                        // ClientID value is stored yet, otherwise the stored value replaces it.
                        ITDClientID = Guid.NewGuid().ToString();

                        try
                        {
                            SELSANIXRegistryKey key = SELSANIXRegistry.LocalMachine.OpenSubKey(RegistrySettingCatalog.CommonSetting, SELSANIXRegistry.KEY_READ | SELSANIXRegistry.KEY_WRITE);
                            if (key == null)
                            {
                                // Opening returned null, so the key is created, letting the ID be
                                // saved.
                                key = SELSANIXRegistry.LocalMachine.CreateSubKey(RegistrySettingCatalog.CommonSetting);
                            }

                            if (key != null)
                            {
                                object objValue = key.GetValue(ClientIDString);
                                if (objValue == null)
                                {
                                    // On the first run the new GUID is saved, so later processes
                                    // read it back instead of making another.
                                    key.SetValue(ClientIDString, ITDClientID, RegistryValueKind.String);
                                }
                                else
                                {
                                    ITDClientID = objValue.ToString();
                                }

                                key.Close();
                            }
                            else
                            {
                                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "SELSANIXClient.GetID", "Failed to add clientId in registry");
                            }
                        }
                        catch (Exception)
                        {
                            // On a registry error the in-memory GUID stays, so this process still
                            // has an ID, but the GUID is not saved and a later process will make a
                            // new one.
                            SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "SELSANIXClient.GetID", "Failed to add clientId in registry");
                        }
                    }
                    else
                    {
                        ITDClientID = strLocalUuid;
                    }
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "SELSANIXClient.GetID", "ClientId is {0}", ITDClientID);
                }
            }

            // Read outside the lock; GetID never changes the value once it is non-empty.
            return ITDClientID;
        }

        /// <summary>
        /// CheckCertRevocation attribute which replaces the IE SPC(Software Publishing Settings) State option
        /// </summary>
        public static bool? IsCheckCertRevocation
        {
            get
            {
                // null means unknown: the key or value is missing, the value can't be converted,
                // or it is neither of the two recognized numbers.
                bool? ret = null;

                SELSANIXRegistryKey key = SELSANIXRegistry.CurrentUser.OpenSubKey(WindowsSubKey.SoftwarePublishing, SELSANIXRegistry.KEY_READ);
                if (key != null)
                {
                    object value = key.GetValue("State");
                    if (value != null)
                    {
                        //146432 indicates the selection of option "Check for publisher's certificate revocation"
                        //146944 indicates the de-selection of above option
                        try
                        {
                            // Convert.ToUInt32 throws for negative or non-numeric values, and the
                            // empty catch then leaves ret null.
                            uint stateValue = Convert.ToUInt32(value);
                            if (stateValue == 146944u)
                                ret = false;
                            else if (stateValue == 146432u)
                                ret = true;
                        }
                        catch { }
                    }
                    key.Close();
                }

                return ret;
            }

            set
            {
                SELSANIXRegistryKey key = SELSANIXRegistry.CurrentUser.OpenSubKey(WindowsSubKey.SoftwarePublishing, SELSANIXRegistry.KEY_READ | SELSANIXRegistry.KEY_WRITE);
                // Assigning null writes nothing but still closes the key; the key is only opened,
                // never created, so when it is missing the setter does nothing.
                if (key != null && value != null)
                {
                    key.SetValue("State", (value == true) ? 146432 : 146944, RegistryValueKind.DWord);
                }
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        public static bool IsChangedCheckCertRevocationSetting
        {
            get
            {
                bool isChanged = false;

                SELSANIXRegistryKey key = SELSANIXRegistry.CurrentUser.OpenSubKey(RegistrySettingCatalog.SettingRoot, SELSANIXRegistry.KEY_READ);
                if (key != null)
                {
                    object value = key.GetValue("SoftwarePublishingSettingsChanged");
                    if (value != null)
                    {
                        try
                        {
                            // The setter stores bool.ToString text, which Convert.ToBoolean parses
                            // back; any other content leaves false.
                            isChanged = Convert.ToBoolean(value);
                        }
                        catch { }
                    }
                    key.Close();
                }

                return isChanged;
            }

            set
            {
                SELSANIXRegistryKey key = SELSANIXRegistry.CurrentUser.OpenSubKey(RegistrySettingCatalog.SettingRoot, SELSANIXRegistry.KEY_READ | SELSANIXRegistry.KEY_WRITE);
                // Unlike the IsCheckCertRevocation setter, this setter creates the key when it is
                // missing.
                if (key == null)
                {
                    key = SELSANIXRegistry.CurrentUser.CreateSubKey(RegistrySettingCatalog.SettingRoot);
                }

                if (key != null)
                {
                    key.SetValue("SoftwarePublishingSettingsChanged", value.ToString(), RegistryValueKind.String);
                    key.Close();
                }
            }
        }
    }
}
