using System;

namespace prj1.utils
{
    public class GetOsInfo
    {
        /// <summary>The operating system the program runs on, read once at start.</summary>
        public class OsInfo
        {
            public string Ad = Environment.OSVersion.VersionString;
            public bool Is64Bit = Environment.Is64BitOperatingSystem;
        }

        /// <summary>A line describing the operating system, for the log.</summary>
        public static string GetOSInfo()
        {
            OsInfo os = new OsInfo();
            return os.Ad + (os.Is64Bit ? " 64 bit" : " 32 bit");
        }
    }
}
