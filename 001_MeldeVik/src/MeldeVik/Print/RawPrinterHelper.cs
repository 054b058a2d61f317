using System.Diagnostics;
using System.Text;

namespace MeldeVik.Print
{
    /// <summary>Sends text to a printer as it is, through the system's print spooler (lp).</summary>
    public class RawPrinterHelper
    {
        /// <summary>
        /// kodSayfasi is the code page the printer reads; -1 sends UTF-8. True when the spooler
        /// took the job.
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string metin, int kodSayfasi)
        {
            Encoding enc = kodSayfasi == -1 ? new UTF8Encoding(false) : Encoding.GetEncoding(kodSayfasi);
            ProcessStartInfo psi = new ProcessStartInfo("lp", "-s -o raw -d \"" + printerName + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            using (Process p = Process.Start(psi))
            {
                byte[] b = enc.GetBytes(metin);
                p.StandardInput.BaseStream.Write(b, 0, b.Length);
                p.StandardInput.Close();
                p.WaitForExit();
                return p.ExitCode == 0;
            }
        }
    }
}
