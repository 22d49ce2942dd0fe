using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IOModule;
using Xunit;

namespace LANNOTRA.Tests
{
    /// <summary>
    /// Drives dipSwCtrl as a polling host does: the same dipArr and variables on every read,
    /// through a CIO connected to the module stand-in.
    /// </summary>
    public class DipSwCtrlTests : IDisposable
    {
        private ModuleStub.ModuleStub stub = new ModuleStub.ModuleStub(0);
        private byte[] dipArr = new byte[16];
        private int aa, dataformat, typeCode;
        private bool hardwareConfig, needUpdate;

        public DipSwCtrlTests()
        {
            stub.Start();
        }

        public void Dispose()
        {
            stub.Stop();
        }

        private CIO Link(string id)
        {
            return new CIO(id, "127.0.0.1", stub.Port);
        }

        private void Read(dipSwCtrl ctrl)
        {
            ctrl.UpdateDipSwich(dipArr, ref aa, ref hardwareConfig, ref dataformat, ref typeCode, ref needUpdate);
        }

        private object[] Outputs()
        {
            return new object[] { hardwareConfig, dataformat, typeCode, needUpdate };
        }

        // The control adds the rotary picture, the ON label and the title, then an index label, a
        // bar and a slider for each switch.
        private static Control Slider(dipSwCtrl ctrl, int i)
        {
            return ctrl.Controls[3 + 3 * i + 2];
        }

        [Fact]
        public void LayoutStacksOneSwitchPerRowUpFromTheOnLabel()
        {
            dipSwCtrl picked = new dipSwCtrl(Link("ZT-2005"), false, 320, 4, Color.Red);
            Assert.Equal(3 + 3 * 4, picked.Controls.Count);
            Assert.Equal(234, picked.Controls["lbON"].Top);
            Assert.Equal(182, picked.SwitchLocation(0));
            Assert.Equal(182 - 3 * 49, picked.SwitchLocation(3));
            Assert.Equal(0, picked.Controls["lbON"].Left);
            Assert.NotEqual(0, new dipSwCtrl(Link("LC221"), false, 320, 4, Color.Red).Controls["lbON"].Left);

            dipSwCtrl chosen = new dipSwCtrl(Link("ZT-2005"), false, 320, 4, Color.Red, false);
            Assert.NotEqual(0, chosen.Controls["lbON"].Left);
            Assert.Equal(182, chosen.SwitchLocation(0));
        }

        [Theory]
        [InlineData("ZT-2017", 13)]
        [InlineData("ZT-2005", 99)]     // its branch leaves typeCode as it was
        public void ZtReadDecodesSettingsAndFlagsChanges(string id, int expectedTypeCode)
        {
            dipSwCtrl ctrl = new dipSwCtrl(Link(id), false, 320, 12, Color.Red);
            typeCode = 99;
            stub.Set("3000 B012");      // switches 1, 4, 12, 13 and 15 on
            Read(ctrl);
            Assert.Equal(new object[] { true, 2, expectedTypeCode, true }, Outputs());
            Assert.Equal(10, Slider(ctrl, 0).Left);     // ON
            Assert.Equal(25, Slider(ctrl, 1).Left);     // OFF

            Read(ctrl);
            Assert.False(needUpdate);

            stub.Set("3000 A012");      // the format switch off
            Read(ctrl);
            Assert.Equal(new object[] { true, 0, expectedTypeCode, true }, Outputs());

            stub.Stop();
            Read(ctrl);
            Assert.Equal(new object[] { true, 0, expectedTypeCode, true }, Outputs());
        }

        [Fact]
        public void HardwareBitTurnedOffClearsHardwareConfig()
        {
            dipSwCtrl ctrl = new dipSwCtrl(Link("ZT-2017"), false, 320, 12, Color.Red);
            stub.Set("0000 0002");
            Read(ctrl);
            Assert.True(hardwareConfig);
            stub.Set("0000 0000");
            Read(ctrl);
            Assert.False(hardwareConfig);
            Assert.True(needUpdate);
        }

        [Fact]
        public void LcReadShowsTheHighNibbleAsSwitchOneAndKeepsItOnAFailedRead()
        {
            dipSwCtrl ctrl = new dipSwCtrl(Link("LC221"), false, 320, 4, Color.Red);
            stub.Set("0035 0005");
            Read(ctrl);
            Assert.Equal(1, dipArr[3]);
            Assert.True(hardwareConfig);
            Assert.Equal(new short[] { 1, 1, 0, 1, -1 }, Enumerable.Range(0, 5).Select(i => ctrl.GetDipStatus(i)));

            stub.Stop();                // a failed read leaves everything as it was
            Read(ctrl);
            Assert.Equal(1, dipArr[3]);
            Assert.Equal(new short[] { 1, 1, 0, 1, -1 }, Enumerable.Range(0, 5).Select(i => ctrl.GetDipStatus(i)));
        }

        [Theory]
        [InlineData("LC101", "0004", true)]
        [InlineData("LC223", "0002", false)]
        [InlineData("LC305", "0004", false)]
        [InlineData("SC4104", "0002", true)]
        public void LcModelsTakeHardwareConfigFromTheirOwnSwitch(string id, string dip, bool expected)
        {
            dipSwCtrl ctrl = new dipSwCtrl(Link(id), false, 320, 4, Color.Red);
            hardwareConfig = !expected;
            stub.Set("0003 " + dip);
            Read(ctrl);
            Assert.Equal(expected, hardwareConfig);
        }
    }
}
