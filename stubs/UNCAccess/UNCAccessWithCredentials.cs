// Stand-in: the Windows share logon (net use with credentials) that this platform does not have.
// Document and EDI folders are local folders here; the logon reports whether the folder is
// reachable and leaves nothing open.
using System;
using System.IO;

namespace MeldeVik.utils
{
    public class UNCAccessWithCredentials : IDisposable
    {
        public bool NetUseWithCredentials(string yol, string kullanici, string domain, string sifre)
        {
            return Directory.Exists(yol);
        }

        public void Dispose()
        {
        }
    }
}
