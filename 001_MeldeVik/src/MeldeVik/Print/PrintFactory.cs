/*
 * Sends receipt text to a printer port by opening the port path through the Win32 CreateFile call
 * and writing the ASCII bytes into a FileStream wrapped around the handle.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MeldeVik.Print
{
    public class PrintFactory
    {
        #region ~Fields~
        /// <summary>
        /// These are Win32 CreateFile values; sendTextToPort uses only GENERIC_WRITE, OPEN_EXISTING
        /// and INVALID_HANDLE_VALUE.
        /// </summary>
        public const Int16 FILE_ATTRIBUTE_NORMAL = 128;
        public const Int16 INVALID_HANDLE_VALUE = -1;
        public const UInt32 GENERIC_READ = 0x80000000;
        public const UInt32 GENERIC_WRITE = 0x40000000;
        public const UInt32 CREATE_NEW = 1;
        public const UInt32 CREATE_ALWAYS = 2;
        public const UInt32 OPEN_EXISTING = 3;
        #endregion


        #region ~DLL Imports~
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFile(string lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, IntPtr lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, IntPtr hTemplateFile);
        #endregion


        #region ~Methods~
        public static void sendTextToPort(string pPort, string pReceiptText)
        {
            // The port is opened write-only with share mode 0, so a port already held open
            // elsewhere fails to open here. OPEN_EXISTING means a path that does not exist fails
            // instead of being created.
            IntPtr h = CreateFile(pPort, GENERIC_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);

            if (h.ToInt32() == INVALID_HANDLE_VALUE)
            {
                // The exception is built from the last Win32 error. The return is only reached if
                // that error code converts to a success result and nothing is thrown.
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                return;
            }

            FileStream fs = new FileStream(h, FileAccess.ReadWrite);

            byte[] cBuffer = new byte[2048];
            // ASCII encoding turns each character above code 127 into '?', so "Öz" is sent as
            // "?z".
            cBuffer = Encoding.ASCII.GetBytes(pReceiptText);
            fs.Write(cBuffer, 0, cBuffer.Length);
            fs.Close();
        }
        #endregion
    }
}
