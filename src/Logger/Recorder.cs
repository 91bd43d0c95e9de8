/*
 * Log sinks linked in a chain: each recorder owns one bit of a target mask, and Record writes the
 * message when that bit is set, then always passes it to the next recorder. The bits are 1 for the
 * console, 2 for debugger output, 4 for the daily log file and 8 for the Windows event log, so
 * mask 5 writes to the console and the file only. Clear travels down the chain the same way, and
 * the file recorder uses it to delete old log files.
 */
using System;
using System.IO;
using MelsaVex.Helper.Constant;

namespace MelsaVex.Helper.Logger
{
    //Chain of Responsibility
    abstract class Recorder
    {
        protected Recorder next;

        /// <summary>
        /// Returns this, not recorder, so nested calls such as a.SetNext(b.SetNext(c)) link a, then
        /// b, then c, and yield the head a.
        /// </summary>
        public Recorder SetNext(Recorder recorder)
        {
            next = recorder;
            return this;
        }

        public void Record(string message, int mask)
        {
            // Mask 0 writes nowhere, but the call still walks the whole chain.
            if ((mask & GetRecorderType()) > 0)
            {
                WriteMessage(message);
            }

            if (next != null)
            {
                next.Record(message, mask);
            }
        }

        public abstract void WriteMessage(string message);

        public abstract int GetRecorderType();

        public virtual void Clear()
        {
            if (next != null)
            {
                next.Clear();
            }
        }
    }

    //Concrete Handler
    class ConsoleRecorder : Recorder
    {
        #region
        public override void WriteMessage(string message) 
        {
            Console.WriteLine(message);
        }
        #endregion //Recorder_Implement
        public override int GetRecorderType()
        {
            return 1;
        }
    }

    //Concrete Handler
    class DebugRecorder : Recorder
    {
        #region
        public override void WriteMessage(string message) 
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
        #endregion //Recorder_Implement
        public override int GetRecorderType()
        {
            return 2;
        }
    }

    //Concrete Handler
    class FileRecorder : Recorder
    {
        /// <summary>
        /// recordFile is the full path prefix of the log files; fileformat is the matching search
        /// pattern Clear uses.
        /// </summary>
        string recordFile = "";
        string fileformat = "";

        /// <summary>
        /// Log files live in the directory of the module SELSANIXHelper.dll, not in the process's
        /// working directory.
        /// </summary>
        public FileRecorder(string file)
        {
            System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
            string signedPath = assem.GetModule("SELSANIXHelper.dll").FullyQualifiedName;

            int index = signedPath.LastIndexOf(Path.DirectorySeparatorChar);
            if (index != -1)
            {
                signedPath = signedPath.Substring(0, index);
            }

            recordFile = signedPath + Path.DirectorySeparatorChar + file;
            fileformat = file + "*.txt";
        }

        #region
        public override void WriteMessage(string message) 
        {
            try
            {
                // One file per day, named by the prefix followed by the yyyyMMdd date and .txt.
                // The file is opened and closed for each message, and any I/O error is swallowed,
                // so writing a log line never throws.
                string bkFile = string.Format("{0}{1:yyyy}{1:MM}{1:dd}.txt", recordFile, DateTime.Now);
                using (StreamWriter r = File.AppendText(bkFile))
                {
                    r.WriteLine(message);
                    r.Flush();
                    r.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Deletes every file in the log directory that matches the prefix pattern except today's
        /// and yesterday's, ignores any error, then continues the chain.
        /// </summary>
        public override void Clear()
        {
            
            try
            {
                string lastFile = string.Format("{0}{1:yyyy}{1:MM}{1:dd}.txt", recordFile, DateTime.Now -new TimeSpan(1,0,0,0));
                string bkFile = string.Format("{0}{1:yyyy}{1:MM}{1:dd}.txt", recordFile, DateTime.Now);

                System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
                string signedPath = assem.GetModule("SELSANIXHelper.dll").FullyQualifiedName;

                int index = signedPath.LastIndexOf(Path.DirectorySeparatorChar);
                if (index != -1)
                {
                    signedPath = signedPath.Substring(0, index);
                }

                string[] toDels = Directory.GetFiles(signedPath, fileformat, SearchOption.TopDirectoryOnly);
                foreach (string file in toDels)
                {
                    if (file != lastFile && file != bkFile)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (System.Exception)
            {
            }

            base.Clear();
        }
        #endregion //Recorder_Implement
        public override int GetRecorderType()
        {
                return 4;
        }
    }

    //Concrete Handler
    class SystemEventRecorder : Recorder
    {
        #region
        /// <summary>
        /// Uses the event source MySource. Exceptions are not caught here and so reach the caller
        /// of Record.
        /// </summary>
        public override void WriteMessage(string message)
        {
            using (System.Diagnostics.EventLog myEvent = new System.Diagnostics.EventLog())
            {
                myEvent.Source = "MySource";

                myEvent.WriteEntry(message);
            }
        }
        #endregion //Recorder_Implement

        public override int GetRecorderType()
        {
                return 8;
        }
    }
}
