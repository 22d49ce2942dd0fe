using System;
using System.Globalization;
using IOModule;

namespace Protocol
{
    /// <summary>
    /// What one read sent to the module and received from it.
    /// </summary>
    public class CmdDebug
    {
        public string name;
        public string sent = String.Empty;
        public string received = String.Empty;

        public CmdDebug(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// The module's reads. A read returns 0 for a good answer, 1 when the command is unanswered
    /// and 2 when the answer has another shape; on a non-zero return its outputs stay as they were.
    /// </summary>
    public class Protocol
    {
        /// <summary>
        /// Sets value to the rotary-switch word and dipArr[i] to bit i of the DIP switches.
        /// </summary>
        public static short ReadDipSW(CIO io, ref CmdDebug dbg, ref short value, byte[] dipArr)
        {
            int rotary, dip;
            short ret = ReadDip(io, dbg, out rotary, out dip);
            if (ret != 0)
                return ret;
            value = (short)rotary;
            SetDipBits(dip, dipArr);
            return 0;
        }

        /// <summary>
        /// Sets lo_n and hi_n to the low and high byte of the rotary-switch word and dipArr[i] to
        /// bit i of the DIP switches.
        /// </summary>
        public static short ReadLCDipSW(CIO io, ref CmdDebug dbg, ref short lo_n, ref short hi_n, byte[] dipArr)
        {
            int rotary, dip;
            short ret = ReadDip(io, dbg, out rotary, out dip);
            if (ret != 0)
                return ret;
            lo_n = (short)(rotary & 0xFF);
            hi_n = (short)(rotary >> 8);
            SetDipBits(dip, dipArr);
            return 0;
        }

        // $DIP is answered by !RRRRBBBB: RRRR the rotary-switch word, BBBB the DIP switches, in hex.
        private static short ReadDip(CIO io, CmdDebug dbg, out int rotary, out int dip)
        {
            rotary = 0;
            dip = 0;
            dbg.sent = "$DIP";
            string answer = io.SendCommand(dbg.sent);
            dbg.received = answer ?? String.Empty;
            if (answer == null)
                return 1;
            if (answer.Length != 9 || answer[0] != '!' ||
                !int.TryParse(answer.Substring(1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rotary) ||
                !int.TryParse(answer.Substring(5, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out dip))
                return 2;
            return 0;
        }

        private static void SetDipBits(int dip, byte[] dipArr)
        {
            for (int i = 0; i < 16 && i < dipArr.Length; i++)
                dipArr[i] = (byte)((dip >> i) & 1);
        }
    }
}
