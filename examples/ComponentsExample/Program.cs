using System;
using System.Drawing;
using System.Windows.Forms;
using MeldeVik.Forms;
using MeldeVik.Password;

// Usage: mono ComponentsExample.exe [SECONDS]
// Shows the password generator dialog, prints its password, then a form with the three controls.
// With SECONDS, each window closes by itself after that long (for a run under xvfb).
class Program
{
    static int seconds;

    [STAThread]
    static void Main(string[] args)
    {
        if (args.Length > 0) seconds = int.Parse(args[0]);
        using (GeneratePassword dialog = new GeneratePassword())
        {
            CloseLater(dialog);
            DialogResult result = dialog.ShowDialog();
            Console.WriteLine("password: " + dialog.Password + " (" + result + ")");
        }
        Form form = new Form { Text = "AsUrl, AsEmail, AsLogo", ClientSize = new Size(260, 110) };
        form.Controls.Add(new AsUrl { Location = new Point(10, 10), Url = "http://www.obrarel.example" });
        form.Controls.Add(new AsEmail { Location = new Point(10, 40), EmailAddress = "info@support.example" });
        form.Controls.Add(new AsLogo { Location = new Point(10, 70) });
        foreach (Control c in form.Controls) Console.WriteLine(c.GetType().Name + ": " + c.Text);
        CloseLater(form);
        Application.Run(form);
    }

    static void CloseLater(Form form)
    {
        if (seconds <= 0) return;
        Timer timer = new Timer { Interval = seconds * 1000 };
        timer.Tick += (s, e) => { timer.Stop(); form.Close(); };
        form.Shown += (s, e) => timer.Start();
    }
}
