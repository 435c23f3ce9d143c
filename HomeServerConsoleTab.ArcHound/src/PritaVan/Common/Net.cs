/*
 * Wraps the Windows NetUseAdd call to open a connection to a remote share with a given user,
 * password and domain, without mapping a local device. UseRecord fills a level-2 USE_INFO_2 record
 * and passes it by reference. A nonzero status is raised as a Win32Exception carrying that code.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace PritaVan.Common
{
    class Net
    {
        const UInt32 USE_WILDCARD = 0xFFFFFFFF;

        #region Structures

        /// <summary>
        /// Field order and Unicode strings must match the native level-2 record, because it is
        /// marshalled field by field in sequence.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct USE_INFO_2
        {
            internal string ui2_local;
            internal string ui2_remote;
            internal string ui2_password;
            internal UInt32 ui2_status;
            internal UInt32 ui2_asg_type;
            internal UInt32 ui2_refcount;
            internal UInt32 ui2_usecount;
            internal string ui2_username;
            internal string ui2_domainname;
        }
        #endregion

        #region Function Imports
        [DllImport("NetApi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern UInt32 NetUseAdd
           ([MarshalAs(UnmanagedType.LPWStr)] string UncServerName,
            UInt32 Level,
            ref USE_INFO_2 Buf,
            out UInt32 ParmError);

        #endregion

        public static void UseRecord(string remotePath, string user, string password, string domain)
        {
            USE_INFO_2 ui;
            ui = new USE_INFO_2();
            ui.ui2_local = null;
            ui.ui2_remote = remotePath;
            ui.ui2_password = password;
            // USE_WILDCARD lets the system accept whatever resource type the remote path turns out
            // to be.
            ui.ui2_asg_type = USE_WILDCARD;
            ui.ui2_usecount = 1;
            ui.ui2_username = user;
            ui.ui2_domainname = domain;

            UInt32 parmError, retVal;
            // A null server name runs the call on the local computer. Level 2 tells NetUseAdd
            // which record layout Buf holds.
            retVal = NetUseAdd(null, 2, ref ui, out parmError);

            if (retVal != 0)
            {
                throw new System.ComponentModel.Win32Exception((int)retVal);
            }

        }
}
}
