/*
 * Draws a vertical bank of DIP switch sliders on a UserControl, optionally with a rotary switch
 * picture, and moves the sliders to match switch states read from a connected module. A
 * constructor builds one bar, slider and number label per switch, stacked upward from the bottom
 * ON label, and records the slider's ON and OFF x positions for later use. UpdateDipSwich reads
 * the switches through the Protocol class. It picks the read call and the bit-to-slider mapping
 * from the module ID string and returns derived settings through its ref parameters. For modules
 * read with ReadDipSW it also compares those settings with the previous call's values and reports
 * whether they changed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using IOModule;
using System.Reflection;
using Protocol;
namespace LANNOTRA
{
    public class dipSwCtrl : System.Windows.Forms.UserControl
    {
        private Label lbDipTitle;
        private Label lbON;
        /// <summary>
        /// Holds the 16 rotary images added in InitializeComponent, in order, so an image index
        /// equals the rotary position 0 to 15.
        /// </summary>
        private ImageList imgList;
        private PictureBox pRotary;
        private CIO gIO;
        /// <summary>
        /// lbBar, lbSwitch and lbIndex are parallel arrays with one entry per switch; index 0 is
        /// the lowest switch, just above the ON label.
        /// </summary>
        private Label[] lbBar;
        private Label[] lbSwitch;
        private Label[] lbIndex;
        /// <summary>
        /// Per-switch state that GetDipStatus returns; only the two-module LC branch of
        /// UpdateDipSwich writes it, so every other entry stays 0.
        /// </summary>
        private short[] dipStatus;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Filled by both constructors from the executing assembly's name and version.
        /// </summary>
        public string assemName = String.Empty;
        public string assemVer = String.Empty;
        public string protoVer = string.Empty;
        private bool OffLineFlag = false;
        private bool actived = false;            
        private bool leftSide = false;      //是否靠左顯示
        /// <summary>
        /// Every switch shares the same bar x and widths, so these single values, overwritten on
        /// each loop pass, serve all sliders.
        /// </summary>
        private int ONPos = 0;              //Dip Switch滑塊ON時的位置 
        private int OFFPos = 0;             //Dip Switch滑塊OFF時的位置
               
        private int dipCount = 0;
            
        //--- for auto-update ---
        private bool preHardwareBit = false;
        /// <summary>
        /// Settings from the previous ReadDipSW call, compared against the new ones to set
        /// needUpdate.
        /// </summary>
        private int preDataformat = 0;
        private int preTypeCode = 0;
        /// <summary>
        /// Makes the first successful ReadDipSW call report needUpdate = true whatever the values
        /// are.
        /// </summary>
        private bool firstUpdate = true;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The components container must exist before imgList, because the ImageList is created
        /// inside it. lbDipTitle's top and height are used later by the constructors to size the
        /// switch area.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dipSwCtrl));
            this.lbDipTitle = new Label();
            this.lbON = new Label();
            this.components = new System.ComponentModel.Container();
            this.imgList = new ImageList(this.components);
            this.pRotary = new PictureBox();
            this.SuspendLayout();
            // 
            // lbDipTitle
            // 
            this.lbDipTitle.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.lbDipTitle.Location = new Point(0, 0);
            this.lbDipTitle.Name = "lbDipTitle";
            this.lbDipTitle.Size = new Size(69, 21);
            this.lbDipTitle.Text = "Dip Switch";
            // 
            // lbON
            // 
            this.lbON.BackColor = Color.Red;
            this.lbON.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.lbON.ForeColor = Color.White;
            this.lbON.Location = new Point(3, 233);
            this.lbON.Name = "lbON";
            this.lbON.Size = new Size(26, 18);
            this.lbON.Text = "ON";
            // 
            // imgList
            // 
            this.imgList.ImageSize = new Size(64, 64);
            this.imgList.Images.Clear();
            this.imgList.Images.Add((Image)resources.GetObject("resource"));
            this.imgList.Images.Add((Image)resources.GetObject("resource1"));
            this.imgList.Images.Add((Image)resources.GetObject("resource2"));
            this.imgList.Images.Add((Image)resources.GetObject("resource3"));
            this.imgList.Images.Add((Image)resources.GetObject("resource4"));
            this.imgList.Images.Add((Image)resources.GetObject("resource5"));
            this.imgList.Images.Add((Image)resources.GetObject("resource6"));
            this.imgList.Images.Add((Image)resources.GetObject("resource7"));
            this.imgList.Images.Add((Image)resources.GetObject("resource8"));
            this.imgList.Images.Add((Image)resources.GetObject("resource9"));
            this.imgList.Images.Add((Image)resources.GetObject("resource10"));
            this.imgList.Images.Add((Image)resources.GetObject("resource11"));
            this.imgList.Images.Add((Image)resources.GetObject("resource12"));
            this.imgList.Images.Add((Image)resources.GetObject("resource13"));
            this.imgList.Images.Add((Image)resources.GetObject("resource14"));
            this.imgList.Images.Add((Image)resources.GetObject("resource15"));
            // 
            // pRotary
            // 
            this.pRotary.BackColor = Color.Black;
            this.pRotary.Image = (Image)resources.GetObject("pRotary.Image");
            this.pRotary.Location = new Point(0, 254);
            this.pRotary.Name = "pRotary";
            this.pRotary.Size = new Size(64, 64);
            this.pRotary.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // dipSwCtrl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Red;
            this.Controls.Add(this.pRotary);
            this.Controls.Add(this.lbON);
            this.Controls.Add(this.lbDipTitle);
            this.Name = "dipSwCtrl";
            this.Size = new Size(65, 320);
            this.Click += new EventHandler(this.dipSwCtrl_Click);
            this.ResumeLayout(false);
        }
     
        /// <summary>
        /// Builds the control for dipCnt switches and decides the slider side from the module ID.
        /// dipCnt must be above zero: a zero makes space / dipCnt throw a DivideByZeroException.
        /// </summary>
        public dipSwCtrl(CIO io, bool ifOffline, int height, int dipCnt, Color bColor)
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            AssemblyName assemName = assem.GetName();
            this.assemName = assemName.Name;
            this.assemVer = assemName.Version.ToString();
            // InitializeComponent must run first, because the lines below move and resize the
            // labels and picture box it creates.
            InitializeComponent();
            gIO = io;
            OffLineFlag = ifOffline;
            dipStatus = new short[dipCnt];
            dipCount = dipCnt;
            this.Height = height;
            // Only the listed IDs, and any ID containing "LC", draw sliders that are ON at the
            // right end; all other modules put the ON end on the left.
            if ((io.module.ID == "ZT-2060") || (io.module.ID == "ZT-2052") || (gIO.module.ID.IndexOf("LC") >= 0))
                leftSide = false;
            else    
                leftSide = true;

            // Puts the ON label 23 pixels above the bottom edge. With height 320 its top is 297;
            // on the right side it sits 2 pixels inside the control's right edge.
            if (leftSide)
                lbON.Location = new Point(0, height - 23);
            else
                lbON.Location = new Point(this.Width - lbON.Width - 2, height - 23);

            // For modules with a rotary switch, the picture goes at the bottom and the ON label
            // moves above it. With height 320: pRotary.Top = 297 - 64 + 23 = 256, then lbON.Top =
            // 256 - 22 = 234.
            if ((gIO.module.ID.IndexOf("LC") >= 0) || (gIO.module.ID == "SC4104") || (gIO.module.ID == "SC6104") ||
                (gIO.module.ID == "PIR130") || (gIO.module.ID == "PIR230E") || (gIO.module.ID.IndexOf("ZT-2005") >= 0) || (gIO.module.ID.IndexOf("ZT-2018") >= 0))
            {
                pRotary.Top = lbON.Top - pRotary.Height + 23;
                lbON.Top = pRotary.Top - 22;
                pRotary.Visible = true;
            }
            else
                pRotary.Visible = false;

            lbON.BackColor = bColor;
            this.BackColor = bColor;
            lbBar = new Label[dipCnt];
            lbSwitch = new Label[dipCnt];
            lbIndex = new Label[dipCnt];
            // The extra 15 is a gap under the title. With height 320 and no rotary, space = 297 -
            // (0 + 21 + 15) = 261, and four switches give an integer bar pitch of 65.
            int space = lbON.Top - (lbDipTitle.Top + lbDipTitle.Height + 15);//上標籤和下ON標籤之間的距離
            int intBarHeight = space/dipCnt;
            for (int i = 0; i < dipCnt; i++)
            {
                lbIndex[i] = new Label();
                lbBar[i] = new Label();
                lbSwitch[i] = new Label();
                lbIndex[i].Size = new Size(28, 20);                    
                lbIndex[i].ForeColor = Color.White;
                
                // "LC" modules number the switches from the top down (the bottom one gets dipCnt);
                // others number the bottom one 1.
                if (gIO.module.ID.IndexOf("LC") >= 0)
                    lbIndex[i].Text = (dipCnt - i).ToString();
                else
                    lbIndex[i].Text = (i + 1).ToString();

                if (gIO.module.ID == "PIR130" || gIO.module.ID == "PIR230E")
                {   
                    lbSwitch[i].Size = new Size(8, 10);        
                    lbSwitch[i].BackColor = Color.White;
                    lbBar[i].Size = new Size(18, 3);
                    lbBar[i].BackColor = Color.White;
                }
                else
                {
                    lbSwitch[i].Size = new Size(15, 15);        
                    lbSwitch[i].BackColor = Color.White;
                    lbBar[i].Size = new Size(30, 8);
                    lbBar[i].BackColor = Color.White;
                }

                this.Controls.Add(lbIndex[i]);
                this.Controls.Add(lbBar[i]);
                this.Controls.Add(lbSwitch[i]);

                // Bars stack upward from the ON label, one pitch apart. With a pitch of 65 and
                // lbON.Top 297, switch 0 is at y 232 and switch 1 at y 167.
                lbBar[i].Location = new Point(10, lbON.Top - (i + 1)*intBarHeight);
                lbIndex[i].Location = new Point(50, lbON.Top - (i + 1) * intBarHeight  - 3);

                // The slider starts at the ON end. Example, left side: the bar is at x 10 and 30
                // wide and the slider is 15 wide, so ON = 10 and OFF = 10 + 30 - 15 = 25. On the
                // right side these swap: ON = 25 and OFF = 10.
                if (leftSide)
                {
                    lbSwitch[i].Location = new Point(lbBar[i].Left, lbBar[i].Top - 5);
                    ONPos = lbSwitch[i].Left;
                    OFFPos = lbBar[i].Left + lbBar[i].Width - lbSwitch[i].Width;
                }
                else
                {
                    lbSwitch[i].Location = new Point(lbBar[i].Left + lbBar[i].Width - lbSwitch[i].Width, lbBar[i].Top - 5);
                    ONPos = lbSwitch[i].Left;
                    OFFPos = lbBar[i].Left;
                }
                        
            }

        }

        /// <summary>
        /// Same layout as the other constructor, but the caller picks the ON side through onSide
        /// rather than the module ID. The labels are narrower, and on the right side the bar moves
        /// to x 20 with the number at x 0.
        /// </summary>
        public dipSwCtrl(CIO io, bool ifOffline, int height, int dipCnt, Color bColor, bool onSide)
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            AssemblyName assemName = assem.GetName();
            this.assemName = assemName.Name;
            this.assemVer = assemName.Version.ToString();
            InitializeComponent();
            gIO = io;
            OffLineFlag = ifOffline;
            dipCount = dipCnt;
            this.Height = height;
            dipStatus = new short[dipCnt];
            leftSide = onSide;

            if (leftSide)
                lbON.Location = new Point(0, height - 23);
            else
                lbON.Location = new Point(this.Width - lbON.Width - 2, height - 23);

            if ((gIO.module.ID.IndexOf("LC") >= 0) || (gIO.module.ID == "SC4104") || (gIO.module.ID == "SC6104") ||
                (gIO.module.ID == "PIR130") || (gIO.module.ID == "PIR230E") || (gIO.module.ID.IndexOf("ZT-2005") >= 0) || (gIO.module.ID.IndexOf("ZT-2018") >= 0))
            {
                pRotary.Top = lbON.Top - pRotary.Height + 23;
                lbON.Top = pRotary.Top - 22;
                pRotary.Visible = true;
            }
            else
                pRotary.Visible = false;

            lbON.BackColor = bColor;
            this.BackColor = bColor;
            lbBar = new Label[dipCnt];
            lbSwitch = new Label[dipCnt];
            lbIndex = new Label[dipCnt];
            int space = lbON.Top - (lbDipTitle.Top + lbDipTitle.Height + 15);//上標籤和下ON標籤之間的距離
            int intBarHeight = space / dipCnt;
            for (int i = 0; i < dipCnt; i++)
            {
                lbIndex[i] = new Label();
                lbBar[i] = new Label();
                lbSwitch[i] = new Label();
                lbIndex[i].Size = new Size(10, 20);                    
                lbIndex[i].ForeColor = Color.White;

                if (gIO.module.ID.IndexOf("LC") >= 0)
                    lbIndex[i].Text = (dipCnt - i).ToString();
                else
                    lbIndex[i].Text = (i + 1).ToString();

                if (gIO.module.ID == "PIR130" || gIO.module.ID == "PIR230E")
                {
                    lbSwitch[i].Size = new Size(8, 10);     
                    lbSwitch[i].BackColor = Color.White;
                    lbBar[i].Size = new Size(15, 3);
                    lbBar[i].BackColor = Color.White;
                }
                else
                {
                    lbSwitch[i].Size = new Size(12, 16);     
                    lbSwitch[i].BackColor = Color.White;
                    lbBar[i].Size = new Size(30, 6);
                    lbBar[i].BackColor = Color.White;
                }

                this.Controls.Add(lbIndex[i]);
                this.Controls.Add(lbBar[i]);
                this.Controls.Add(lbSwitch[i]);
                if (leftSide)
                {
                    lbBar[i].Location = new Point(10, lbON.Top - (i + 1) * intBarHeight);                        
                    lbSwitch[i].Location = new Point(lbBar[i].Left, lbBar[i].Top - 5);
                    ONPos = lbSwitch[i].Left;
                    OFFPos = lbBar[i].Left + lbBar[i].Width - lbSwitch[i].Width;

                    lbIndex[i].Location = new Point(50, lbON.Top - (i + 1) * intBarHeight - 3);
                }
                else
                {
                    // Right side example: the bar is at x 20 and 30 wide and the slider is 12
                    // wide, so ON = 20 + 30 - 12 = 38 and OFF = 20.
                    lbBar[i].Location = new Point(20, lbON.Top - (i + 1) * intBarHeight);    
                    lbSwitch[i].Location = new Point(lbBar[i].Left + lbBar[i].Width - lbSwitch[i].Width, lbBar[i].Top - 5);
                    ONPos = lbSwitch[i].Left;
                    OFFPos = lbBar[i].Left;

                    lbIndex[i].Location = new Point(0,  lbON.Top - (i + 1) * intBarHeight - 3);
                }
            }

        }
        
        /// <summary>
        /// Returns the top y of the number label for a switch, where index 0 is the lowest switch.
        /// An index outside 0 to dipCount - 1 throws from the array access.
        /// </summary>
        public int SwitchLocation(int bitIndex)
        {
           
            return lbIndex[bitIndex].Top;      
        }

        /// <summary>
        /// Reads the module's switches, moves each slider to ONPos or OFFPos, shows the rotary
        /// image, and returns settings through the ref parameters. Each path writes only some of
        /// the outputs; any ref value a path does not assign keeps what the caller passed in.
        /// </summary>
        public void UpdateDipSwich(byte[] dipArr, ref int aa, ref bool hardwareConfig, ref int dataformat, ref int typeCode, ref bool needUpdate)
        {
            short ret = 0;
            CmdDebug dbg = new CmdDebug("ReadDipSwitch");
            short value = 0;
            short typeCodeVal = 0;
            int i = 0;
            byte rotaryPos = 0;
            short lo_n = 0;
            short hi_n = 0;
                        
            // Modules whose ID contains "LC", "SC" or "iSN", plus the two PIR IDs, are read with
            // ReadLCDipSW. This path never touches aa, dataformat, typeCode or needUpdate.
            if (gIO.module.ID.IndexOf("LC") >= 0 || gIO.module.ID.IndexOf("SC") >= 0 || gIO.module.ID == "PIR130" || gIO.module.ID == "PIR230E" ||
                gIO.module.ID.IndexOf("iSN") >= 0)
            {
                ret = Protocol.Protocol.ReadLCDipSW(gIO, ref dbg, ref lo_n, ref hi_n, dipArr);
                // On a failed read nothing is redrawn and no output changes.
                if (ret != 0)
                    return;
                // The loop reverses the order: dipArr[0] drives slider 3 and dipArr[3] drives
                // slider 0. So hardwareConfig, taken from dipArr[2], follows what slider 1 shows.
                if (gIO.module.ID == "LC101")
                {
                    rotaryPos = (byte)lo_n;
                    pRotary.Image = imgList.Images[rotaryPos];
                    for (i = 3; i >= 0; i--)
                    {
                        if (dipArr[3 - i] == 1)
                            lbSwitch[i].Left = ONPos;
                        else
                            lbSwitch[i].Left = OFFPos;
                    }
                    if (dipArr[2] == 1)
                        hardwareConfig = true;
                    else
                        hardwareConfig = false;

                }
                else if (gIO.module.ID == "LC221" || gIO.module.ID == "LC131")
                {                    
                    int MSD;                   
                    // The high nibble of lo_n is treated as one more switch and the low nibble as
                    // the rotary position. Example: lo_n 0x25 gives MSD 0x20, which is not zero so
                    // slider 1 is ON, and rotaryPos 5.
                    MSD = lo_n & 0xF0;  //MSB bit7~4, LSD bit3~0                    
                    rotaryPos = (byte)(lo_n & 0x0F);
                    pRotary.Image = imgList.Images[rotaryPos];
                    if (dipArr[0] == 1)
                    {
                        lbSwitch[0].Left = ONPos;
                        dipStatus[0] = 1;
                    }
                    else
                    {
                        lbSwitch[0].Left = OFFPos;
                        dipStatus[0] = 0;
                    }
                    // On this switch the bit works inverted: ON gives hardwareConfig false.
                    if (dipArr[1] == 1)
                    {
                        lbSwitch[2].Left = ONPos;
                        hardwareConfig = false;
                        dipStatus[2] = 1;
                    }
                    else
                    {
                        hardwareConfig = true;
                        lbSwitch[2].Left = OFFPos;
                        dipStatus[2] = 0;
                    }
                    if (dipArr[2] == 1)
                    {
                        dipStatus[3] = 1;
                        lbSwitch[3].Left = ONPos;
                    }
                    else
                    {
                        dipStatus[3] = 0;
                        lbSwitch[3].Left = OFFPos;
                    }
                    // Writes the derived state back into dipArr[3], so the caller's array also
                    // reflects the high nibble.
                    if (MSD != 0)
                    {
                        dipArr[3] = 1;
                        lbSwitch[1].Left = ONPos;
                        dipStatus[1] = 1;
                    }
                    else
                    {
                        dipArr[3] = 0;
                        lbSwitch[1].Left = OFFPos;
                        dipStatus[1] = 0;
                    }           
                    
                    
                }
                else if (gIO.module.ID == "LC223")
                {
                    // Same mapping as the previous branch, but it leaves dipStatus unchanged.
                    int MSD;                    
                    MSD = lo_n & 0xF0;  //MSB bit7~4, LSD bit3~0                    
                    rotaryPos = (byte)(lo_n & 0x0F);
                    pRotary.Image = imgList.Images[rotaryPos];
                    if (dipArr[0] == 1)
                        lbSwitch[0].Left = ONPos;
                    else
                        lbSwitch[0].Left = OFFPos;
                    if (dipArr[1] == 1)
                    {
                        lbSwitch[2].Left = ONPos;
                        hardwareConfig = false;
                    }
                    else
                    {
                        hardwareConfig = true;
                        lbSwitch[2].Left = OFFPos;
                    }
                    if (dipArr[2] == 1)
                        lbSwitch[3].Left = ONPos;
                    else
                        lbSwitch[3].Left = OFFPos;

                    if (MSD != 0)
                    {
                        dipArr[3] = 1;
                        lbSwitch[1].Left = ONPos;
                    }
                    else
                    {
                        dipArr[3] = 0;
                        lbSwitch[1].Left = OFFPos;
                    }     
                }
                else if (gIO.module.ID == "LC305" || gIO.module.ID == "LC291" || gIO.module.ID == "iSN101")
                {
                    // Here the bytes map straight across, dipArr[n] to slider n; the third switch
                    // sets hardwareConfig inverted, with ON giving false.
                    rotaryPos = (byte)(lo_n & 0x0F);
                    pRotary.Image = imgList.Images[rotaryPos];
                    if (dipArr[0] == 1)
                        lbSwitch[0].Left = ONPos;
                    else
                        lbSwitch[0].Left = OFFPos;
                    if (dipArr[1] == 1)
                    {
                        lbSwitch[1].Left = ONPos;                        
                    }
                    else
                    {                        
                        lbSwitch[1].Left = OFFPos;
                    }
                    if (dipArr[2] == 1)
                    {
                        lbSwitch[2].Left = ONPos;
                        hardwareConfig = false;
                    }
                    else
                    {
                        hardwareConfig = true;
                        lbSwitch[2].Left = OFFPos;
                    }

                    if (dipArr[3] == 1)
                        lbSwitch[3].Left = ONPos;
                    else
                        lbSwitch[3].Left = OFFPos;                   
                }
                else if (gIO.module.ID == "LC104" || gIO.module.ID == "SC4104" || gIO.module.ID == "SC6104")
                {
                    rotaryPos = (byte)(lo_n);
                    pRotary.Image = imgList.Images[rotaryPos];
                    for (i = 0; i < 4; i++)
                    {
                        if (dipArr[i] == 1)
                            lbSwitch[i].Left = ONPos;
                        else
                            lbSwitch[i].Left = OFFPos;                      
                    }         
                    // Unlike the other branches here, hardwareConfig comes from the second switch
                    // and is not inverted.
                    if (dipArr[1] == 1)
                        hardwareConfig = true;
                    else
                        hardwareConfig = false;                   
                }
                else if (gIO.module.ID == "PIR130")
                {
                    // The raw lo_n is the image index, and the sliders read dipArr from offset 4,
                    // so slider i follows dipArr[i + 4].
                    pRotary.Image = imgList.Images[lo_n];
                    for (i = 0; i < dipCount; i++)
                    {
                        if (dipArr[i + 4] == 1)
                            lbSwitch[i].Left = ONPos;
                        else
                            lbSwitch[i].Left = OFFPos;                      
                    }
                }
                else if (gIO.module.ID == "PIR230E")
                {
                    pRotary.Image = imgList.Images[lo_n];
                    // Reversed mapping: dipArr[0] drives the top slider (dipCount - 1) and
                    // dipArr[dipCount - 1] drives slider 0.
                    for (i = 0; i < dipCount; i++)
                    {
                        if (dipArr[i] == 1)
                            lbSwitch[dipCount - i - 1].Left = ONPos;
                        else
                            lbSwitch[dipCount - i - 1].Left = OFFPos;          
                    }
               }

            }                 
            else
            {
                // Used by all other modules; a nonzero return skips every update and leaves
                // needUpdate as the caller passed it.
                ret = Protocol.Protocol.ReadDipSW(gIO, ref dbg, ref value, dipArr);
                if (ret == 0)
                {
                    //value =>
                    //MSB/LSB => MSD | LSD
                    if (gIO.module.ID.IndexOf("ZT-2005") >= 0)
                    {
                        // The top nibble of value is the rotary position. Example: value 0x3A00
                        // gives (0x3000 >> 12) = 3.
                        rotaryPos = (byte)((value & 0xF000) >> 12);
                        pRotary.Image = imgList.Images[rotaryPos];
                        // aa packs dipArr[0..4] as bits 0 to 4. Example: bytes 0,1,0,0,0 give aa =
                        // 2, so hardwareConfig is true; it is false only when all five are 0.
                        aa = 0;
                        for (i = 0; i < 5; i++)
                            aa = aa | (dipArr[i] << i);
                        if (aa != 0)
                            hardwareConfig = true;
                        else
                            hardwareConfig = false;

                        if (dipArr[12] == 1)
                            dataformat = 2; //Hex
                        else
                            dataformat = 0;

                        // Sliders show dipArr starting at index 4: slider 0 follows dipArr[4], and
                        // with 12 switches the last follows dipArr[15].
                        for (i = 4; i < dipCount + 4; i++)
                        {
                            if (dipArr[i] == 1)
                                lbSwitch[i - 4].Left = ONPos;
                            else
                                lbSwitch[i - 4].Left = OFFPos;
                           
                        }

                    }
                    else
                    {
                        rotaryPos = (byte)((value & 0xF000) >> 12);
                        pRotary.Image = imgList.Images[rotaryPos];

                        aa = 0;
                        for (i = 0; i < 5; i++)
                            aa = aa | (dipArr[i] << i);
                        if (aa != 0)
                            hardwareConfig = true;
                        else
                            hardwareConfig = false;
                        if (dipArr[12] == 1)
                            dataformat = 2; //Hex
                        else
                            dataformat = 0;
                                                
                        if (dipCount == 12)
                        {
                            // For 12-switch controls, bytes 13, 14 and 15 form a 3-bit value, most
                            // significant first. Example: 1,0,1 gives 4 + 0 + 1 = 5, which
                            // ZBTypeCodeConvert then maps.
                            typeCodeVal = (short)((dipArr[13] << 2) + (dipArr[14] << 1) + dipArr[15]);
                            typeCode = ZBTypeCodeConvert(typeCodeVal);
                        }
                        for (i = 4; i < dipCount + 4; i++)
                        {
                            if (dipArr[i] == 1)
                                lbSwitch[i - 4].Left = ONPos;
                            else
                                lbSwitch[i - 4].Left = OFFPos;                           
                        }
                    }

                    //check Dip switch changed        
                    if (firstUpdate)
                    {
                        needUpdate = true;
                        firstUpdate = false;
                    }
                    else
                    {
                        // A change in any one of the three settings since the last successful read
                        // sets needUpdate. With fewer than 12 switches, typeCode is whatever the
                        // caller passed in.
                        if (preTypeCode != typeCode || preHardwareBit != hardwareConfig || preDataformat != dataformat)
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            needUpdate = false;
                        }
                    }
                    // The values are stored after the comparison, so the next call compares
                    // against this read.
                    preDataformat = dataformat;
                    preHardwareBit = hardwareConfig;
                    preTypeCode = typeCode; 
                }
            }
            
        }

        /// <summary>
        /// Returns the stored state for an index below dipCount and -1 for larger ones; a negative
        /// index throws from the array access.
        /// </summary>
        public short GetDipStatus(int index)
        {
            if (index < dipCount)
                return dipStatus[index];
            else
                return -1;
        }

        /// <summary>
        /// Turns the 3-bit switch value into a type code through a table chosen by module ID. An ID
        /// not listed, or a value outside 0 to 7, returns 0.
        /// </summary>
        private byte ZBTypeCodeConvert(int dipVal)
        {
            byte typecode = 0;
            switch (gIO.module.ID)
            {
                case "Z2026":
                case "ZT-2026":
                case "Z2017":        
                case "ZT-2017":
                    switch (dipVal)
                    {
                        case 0: typecode = 8;  break;
                        case 1: typecode = 9; break;
                        case 2: typecode = 10; break;
                        case 3: typecode = 11; break;
                        case 4: typecode = 12; break;
                        case 5: typecode = 13; break;
                        case 6: typecode = 7; break;
                        case 7: typecode = 26; break;
                    }
                    break;
                case "ZT-2017C":
                case "Z2017C":                
                    // In this table values 0 to 5 all give the same code, so only 6 and 7 select
                    // different ones.
                    switch (dipVal)
                    {
                        case 0: typecode = 13; break; 
                        case 1: typecode = 13; break;                       
                        case 2: typecode = 13; break;
                        case 3: typecode = 13; break;                       
                        case 4: typecode = 13; break;
                        case 5: typecode = 13; break;
                        case 6: typecode = 7; break;
                        case 7: typecode = 26; break;
                    }
                    break;
                case "Z2018":
                case "ZT-2018":
                    // For these IDs the switch value is passed through unchanged.
                    typecode = (byte)dipVal;
                    break;
                case "Z2015":        
                case "ZT-2015":               
                    switch (dipVal)
                    {
                        case 0: typecode = 32; break;
                        case 1: typecode = 40; break;
                        case 2: typecode = 36; break;
                        case 3: typecode = 128; break;
                        case 4: typecode = 35; break;
                        case 5: typecode = 42; break;
                        case 6: typecode = 39; break;
                        case 7: typecode = 129; break;
                    }
                    break;
                case "Z2024":
                case "ZT-2024":               
                    switch (dipVal)
                    {
                        case 0: typecode = 0; break;
                        case 1: typecode = 1; break;
                        case 2: typecode = 2; break;
                        case 3: typecode = 3; break;
                        case 4: typecode = 4; break;
                        case 5: typecode = 5; break;
                        case 6: typecode = 5; break; //not defined volatage of AI1~4
                        case 7: typecode = 5; break; //not defined volatage of AI1~4
                    }
                    break;
             
            }
            return typecode;
        }

        private void dipSwCtrl_Click(object sender, EventArgs e)
        {

        }     
    }
}
