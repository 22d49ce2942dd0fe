// Example host: shows one module's switches in a dipSwCtrl on a form, reads them once a second as a
// polling host does, and writes what the control decodes to standard output after each read.
// Usage: Example MODULE-ID SWITCHES HOST PORT
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IOModule;
using LANNOTRA;

namespace Example
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            int dipCnt, port;
            if (args.Length != 4 || !int.TryParse(args[1], out dipCnt) || !int.TryParse(args[3], out port))
            {
                Console.Error.WriteLine("usage: Example MODULE-ID SWITCHES HOST PORT");
                return 2;
            }
            dipSwCtrl ctrl = new dipSwCtrl(new CIO(args[0], args[2], port), false, 320, dipCnt, Color.Red);
            Form form = new Form();
            form.Text = args[0];
            form.ClientSize = ctrl.Size;
            form.Controls.Add(ctrl);

            byte[] dipArr = new byte[16];
            int aa = 0, dataformat = 0, typeCode = 0;
            bool hardwareConfig = false, needUpdate = false;
            Timer timer = new Timer();
            timer.Interval = 1000;
            timer.Tick += (sender, e) =>
            {
                ctrl.UpdateDipSwich(dipArr, ref aa, ref hardwareConfig, ref dataformat, ref typeCode, ref needUpdate);
                Console.WriteLine("hardwareConfig={0} dataformat={1} typeCode={2} needUpdate={3} dip={4}",
                    hardwareConfig, dataformat, typeCode, needUpdate,
                    String.Join(" ", Enumerable.Range(0, dipCnt).Select(i => ctrl.GetDipStatus(i))));
            };
            timer.Start();
            Application.Run(form);
            return 0;
        }
    }
}
