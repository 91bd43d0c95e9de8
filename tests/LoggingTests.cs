/*
 * Drives the shared logger through registry settings and checks where its messages land: the
 * console, the daily log file beside the logger's assembly, and Trace listeners. LogRootSettings
 * rewrites the LogRoot key for the length of a using block and restores the captured values on
 * Dispose. Recorded captures console text plus today's file around a logging call. Registry keys,
 * Console.Out, Trace.Listeners and the logger instance are process-wide, so the assembly attribute
 * turns off parallel test runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using MelsaVex.Helper.Constant;
using MelsaVex.Helper.Logger;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELSANIXHelper.Tests
{
    /// <summary>Sets LogRoot's LogTarget and LogLevel (no key when target is null) and puts the old ones back.</summary>
    sealed class LogRootSettings : IDisposable
    {
        /// <summary>
        /// Captured before Apply deletes the key; both stay null when the key was absent, so
        /// Dispose then leaves the key absent too.
        /// </summary>
        readonly object oldTarget;
        readonly object oldLevel;

        public LogRootSettings(object target, object level)
        {
            // Only LogTarget and LogLevel are read here, so Dispose rebuilds the key with just
            // those two values.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistrySettingCatalog.LogRoot))
            {
                if (key != null)
                {
                    oldTarget = key.GetValue("LogTarget");
                    oldLevel = key.GetValue("LogLevel");
                }
            }
            Apply(target, level);
        }

        static void Apply(object target, object level)
        {
            // The whole subtree goes first, so a null target leaves no key at all; the false
            // argument keeps a missing key from throwing.
            Registry.LocalMachine.DeleteSubKeyTree(RegistrySettingCatalog.LogRoot, false);
            if (target != null)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistrySettingCatalog.LogRoot))
                {
                    key.SetValue("LogTarget", target);
                    key.SetValue("LogLevel", level);
                }
            }
        }

        public void Dispose()
        {
            Apply(oldTarget, oldLevel);
        }
    }

    public class LoggingTests
    {
        static string LogFolder
        {
            get { return Path.GetDirectoryName(typeof(SELSANIXLogger).Assembly.Location); }
        }

        static string LogFile(DateTime day)
        {
            // One file per day in the directory of the assembly that defines SELSANIXLogger, named
            // with the day's eight-digit year, month and day stamp.
            return Path.Combine(LogFolder, "SELSANIXLog" + day.ToString("yyyyMMdd") + ".txt");
        }

        static string Recorded(Action log)
        {
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                log();
            }
            finally
            {
                // Restored in finally so a throwing log call does not leave later tests writing
                // into the captured buffer.
                Console.SetOut(console);
            }
            // The file keeps every entry written today, so callers search for a fresh GUID marker;
            // a missing file reads as empty, and the separator lets callers split console text
            // from file text.
            string file = File.Exists(LogFile(DateTime.Now)) ? File.ReadAllText(LogFile(DateTime.Now)) : "";
            return captured + "\n--file--\n" + file;
        }

        [Fact]
        public void LevelAndTargetsComeFromTheRegistry()
        {
            string marker = Guid.NewGuid().ToString();
            SELSANIXLogger logger = SELSANIXLogger.GetLogger();
            // Target 1|4 reads back as 5 and level 2 as LOGWARNING, so the warning must reach both
            // console and file while the info message is filtered from both.
            using (new LogRootSettings(1 | 4, 2))
            {
                string output = Recorded(() =>
                {
                    logger.Log(SELSANIXLogLevel.LOGWARNING, "LoggingTests", "at level {0}", marker);
                    logger.Log(SELSANIXLogLevel.LOGINFO, "LoggingTests", "below level {0}", marker);
                });
                string[] parts = output.Split(new[] { "--file--" }, StringSplitOptions.None);
                Assert.Contains("WARNING", parts[0]);
                Assert.Contains("at level " + marker, parts[0]);
                Assert.Contains("at level " + marker, parts[1]);
                Assert.DoesNotContain("below level " + marker, output);
                Assert.Equal(SELSANIXLogLevel.LOGWARNING, logger.LogLevel);
                Assert.Equal(5, logger.LogTarget);
            }
            // With the key removed, the same instance must report target 0 and drop even a fatal
            // message, so it follows registry changes instead of keeping earlier settings.
            using (new LogRootSettings(null, null))
            {
                string unrecorded = Guid.NewGuid().ToString();
                Assert.DoesNotContain(unrecorded, Recorded(() => logger.Log(SELSANIXLogLevel.LOGFATAL, "LoggingTests", "no key {0}", unrecorded)));
                Assert.Equal(0, logger.LogTarget);
            }
        }

        [Fact]
        public void DebugRecorderWritesToTheTraceListeners()
        {
            string marker = Guid.NewGuid().ToString();
            StringWriter captured = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(captured);
            // Removed in finally so a failing assertion does not leave the listener in the global
            // collection.
            Trace.Listeners.Add(listener);
            try
            {
                // Target 2 alone sends the message to Trace listeners, and level 0 lets INFO
                // through.
                using (new LogRootSettings(2, 0))
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "LoggingTests", "debug {0}", marker);
                }
                listener.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("INFO", captured.ToString());
            Assert.Contains("debug " + marker, captured.ToString());
        }

        [Fact]
        public void ClearKeepsOnlyTodaysAndYesterdaysLogFiles()
        {
            // AppendAllText creates any missing file; Clear must delete the one from two days back
            // and keep yesterday's and today's.
            string old = LogFile(DateTime.Now.AddDays(-2));
            string yesterday = LogFile(DateTime.Now.AddDays(-1));
            string today = LogFile(DateTime.Now);
            File.AppendAllText(old, "old\n");
            File.AppendAllText(yesterday, "yesterday\n");
            File.AppendAllText(today, "today\n");

            SELSANIXLogger.GetLogger().Clear();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(yesterday));
            Assert.True(File.Exists(today));
            // Only yesterday's file is removed afterwards; today's is the file the logger itself
            // writes.
            File.Delete(yesterday);
        }
    }
}
