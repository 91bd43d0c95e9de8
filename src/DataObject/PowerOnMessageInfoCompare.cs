/*
 * Orders message entries by datetime, newest first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MelsaVex.Helper.Logger;
using MelsaVex.Helper.MessageHistory;

namespace MelsaVex.Helper.DataObject
{
    class PowerOnMessageInfoCompare : System.Collections.IComparer
    {
        /// <summary>
        /// Returns 1 when x is earlier, so an ascending sort puts later entries first. A null or
        /// non-SELSANIXMessageInfo argument throws ArgumentException.
        /// </summary>
        int System.Collections.IComparer.Compare(Object x, Object y)
        {
            SELSANIXMessageInfo c1 = x as SELSANIXMessageInfo;
            SELSANIXMessageInfo c2 = y as SELSANIXMessageInfo;

            if (c1 == null || c2 == null) throw new ArgumentException();

            if (c1.datetime < c2.datetime)
                return 1;
            else
                if (c1.datetime == c2.datetime)
                return 0;
            else
                return -1;
        }
    }
}
