namespace SolteLio
{
    partial class HeaderEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtRamcount = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtChrcount = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPrgCount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cboPal = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.nudMapper = new System.Windows.Forms.NumericUpDown();
            this.lblMapperName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radFourscreen = new System.Windows.Forms.RadioButton();
            this.radVMirror = new System.Windows.Forms.RadioButton();
            this.radHmirror = new System.Windows.Forms.RadioButton();
            this.chkPalFlag = new System.Windows.Forms.CheckBox();
            this.chkSram = new System.Windows.Forms.CheckBox();
            this.chkVsunisytem = new System.Windows.Forms.CheckBox();
            this.chkPlaychoice = new System.Windows.Forms.CheckBox();
            this.chkTrainer = new System.Windows.Forms.CheckBox();
            this.chkBusconflict = new System.Windows.Forms.CheckBox();
            this.chkBattery = new System.Windows.Forms.CheckBox();
            this.lnkNesdev = new System.Windows.Forms.LinkLabel();
            this.lnkMapperdoc = new System.Windows.Forms.LinkLabel();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMapper)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtRamcount
            // 
            this.txtRamcount.Location = new System.Drawing.Point(195, 222);
            this.txtRamcount.Name = "txtRamcount";
            this.txtRamcount.Size = new System.Drawing.Size(80, 20);
            this.txtRamcount.TabIndex = 29;
            this.txtRamcount.TextChanged += new System.EventHandler(this.txtRamcount_TextChanged);
            this.txtRamcount.Leave += new System.EventHandler(this.txtRamcount_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(196, 206);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 30;
            this.label4.Text = "PRG RAM count";
            // 
            // txtChrcount
            // 
            this.txtChrcount.Location = new System.Drawing.Point(101, 222);
            this.txtChrcount.Name = "txtChrcount";
            this.txtChrcount.Size = new System.Drawing.Size(80, 20);
            this.txtChrcount.TabIndex = 27;
            this.txtChrcount.TextChanged += new System.EventHandler(this.txtChrcount_TextChanged);
            this.txtChrcount.Leave += new System.EventHandler(this.txtChrcount_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(102, 206);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 13);
            this.label3.TabIndex = 28;
            this.label3.Text = "CHR ROM count";
            // 
            // txtPrgCount
            // 
            this.txtPrgCount.Location = new System.Drawing.Point(7, 222);
            this.txtPrgCount.Name = "txtPrgCount";
            this.txtPrgCount.Size = new System.Drawing.Size(80, 20);
            this.txtPrgCount.TabIndex = 17;
            this.txtPrgCount.TextChanged += new System.EventHandler(this.txtPrgCount_TextChanged);
            this.txtPrgCount.Leave += new System.EventHandler(this.txtPrgCount_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 206);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 13);
            this.label2.TabIndex = 26;
            this.label2.Text = "PRG ROM count";
            // 
            // cboPal
            // 
            this.cboPal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPal.FormattingEnabled = true;
            this.cboPal.Items.AddRange(new object[] {
            "NTSC",
            "Dual",
            "PAL",
            "Dual"});
            this.cboPal.Location = new System.Drawing.Point(8, 172);
            this.cboPal.Name = "cboPal";
            this.cboPal.Size = new System.Drawing.Size(121, 21);
            this.cboPal.TabIndex = 18;
            this.cboPal.SelectedIndexChanged += new System.EventHandler(this.cboPal_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lnkMapperdoc);
            this.groupBox2.Controls.Add(this.lnkNesdev);
            this.groupBox2.Controls.Add(this.nudMapper);
            this.groupBox2.Controls.Add(this.lblMapperName);
            this.groupBox2.Location = new System.Drawing.Point(141, 109);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(172, 89);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Mapper";
            // 
            // nudMapper
            // 
            this.nudMapper.Location = new System.Drawing.Point(13, 19);
            this.nudMapper.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nudMapper.Name = "nudMapper";
            this.nudMapper.Size = new System.Drawing.Size(75, 20);
            this.nudMapper.TabIndex = 2;
            this.nudMapper.ValueChanged += new System.EventHandler(this.nudMapper_ValueChanged);
            // 
            // lblMapperName
            // 
            this.lblMapperName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMapperName.Location = new System.Drawing.Point(16, 55);
            this.lblMapperName.Name = "lblMapperName";
            this.lblMapperName.Size = new System.Drawing.Size(150, 31);
            this.lblMapperName.TabIndex = 1;
            this.lblMapperName.Text = "Mapper name that happens to be unusually long";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radFourscreen);
            this.groupBox1.Controls.Add(this.radVMirror);
            this.groupBox1.Controls.Add(this.radHmirror);
            this.groupBox1.Location = new System.Drawing.Point(141, 11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(170, 92);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Mirroring";
            // 
            // radFourscreen
            // 
            this.radFourscreen.AutoSize = true;
            this.radFourscreen.Location = new System.Drawing.Point(16, 68);
            this.radFourscreen.Name = "radFourscreen";
            this.radFourscreen.Size = new System.Drawing.Size(83, 17);
            this.radFourscreen.TabIndex = 11;
            this.radFourscreen.TabStop = true;
            this.radFourscreen.Text = "Four-Screen";
            this.radFourscreen.UseVisualStyleBackColor = true;
            this.radFourscreen.CheckedChanged += new System.EventHandler(this.radHmirror_CheckedChanged);
            // 
            // radVMirror
            // 
            this.radVMirror.AutoSize = true;
            this.radVMirror.Location = new System.Drawing.Point(16, 46);
            this.radVMirror.Name = "radVMirror";
            this.radVMirror.Size = new System.Drawing.Size(60, 17);
            this.radVMirror.TabIndex = 10;
            this.radVMirror.TabStop = true;
            this.radVMirror.Text = "Vertical";
            this.radVMirror.UseVisualStyleBackColor = true;
            this.radVMirror.CheckedChanged += new System.EventHandler(this.radHmirror_CheckedChanged);
            // 
            // radHmirror
            // 
            this.radHmirror.AutoSize = true;
            this.radHmirror.Location = new System.Drawing.Point(16, 23);
            this.radHmirror.Name = "radHmirror";
            this.radHmirror.Size = new System.Drawing.Size(72, 17);
            this.radHmirror.TabIndex = 9;
            this.radHmirror.TabStop = true;
            this.radHmirror.Text = "Horizontal";
            this.radHmirror.UseVisualStyleBackColor = true;
            this.radHmirror.CheckedChanged += new System.EventHandler(this.radHmirror_CheckedChanged);
            // 
            // chkPalFlag
            // 
            this.chkPalFlag.AutoSize = true;
            this.chkPalFlag.Location = new System.Drawing.Point(8, 34);
            this.chkPalFlag.Name = "chkPalFlag";
            this.chkPalFlag.Size = new System.Drawing.Size(64, 17);
            this.chkPalFlag.TabIndex = 23;
            this.chkPalFlag.Text = "Pal Flag";
            this.chkPalFlag.UseVisualStyleBackColor = true;
            this.chkPalFlag.CheckedChanged += new System.EventHandler(this.chkPalFlag_CheckedChanged);
            // 
            // chkSram
            // 
            this.chkSram.AutoSize = true;
            this.chkSram.Location = new System.Drawing.Point(8, 103);
            this.chkSram.Name = "chkSram";
            this.chkSram.Size = new System.Drawing.Size(79, 17);
            this.chkSram.TabIndex = 22;
            this.chkSram.Text = "Has SRAM";
            this.chkSram.UseVisualStyleBackColor = true;
            this.chkSram.CheckedChanged += new System.EventHandler(this.chkSram_CheckedChanged);
            // 
            // chkVsunisytem
            // 
            this.chkVsunisytem.AutoSize = true;
            this.chkVsunisytem.Location = new System.Drawing.Point(8, 126);
            this.chkVsunisytem.Name = "chkVsunisytem";
            this.chkVsunisytem.Size = new System.Drawing.Size(91, 17);
            this.chkVsunisytem.TabIndex = 21;
            this.chkVsunisytem.Text = "VS Unisystem";
            this.chkVsunisytem.UseVisualStyleBackColor = true;
            this.chkVsunisytem.CheckedChanged += new System.EventHandler(this.chkVsunisytem_CheckedChanged);
            // 
            // chkPlaychoice
            // 
            this.chkPlaychoice.AutoSize = true;
            this.chkPlaychoice.Location = new System.Drawing.Point(8, 149);
            this.chkPlaychoice.Name = "chkPlaychoice";
            this.chkPlaychoice.Size = new System.Drawing.Size(94, 17);
            this.chkPlaychoice.TabIndex = 20;
            this.chkPlaychoice.Text = "PlayChoice 10";
            this.chkPlaychoice.UseVisualStyleBackColor = true;
            this.chkPlaychoice.CheckedChanged += new System.EventHandler(this.chkPlaychoice_CheckedChanged);
            // 
            // chkTrainer
            // 
            this.chkTrainer.AutoSize = true;
            this.chkTrainer.Location = new System.Drawing.Point(8, 57);
            this.chkTrainer.Name = "chkTrainer";
            this.chkTrainer.Size = new System.Drawing.Size(59, 17);
            this.chkTrainer.TabIndex = 19;
            this.chkTrainer.Text = "Trainer";
            this.chkTrainer.UseVisualStyleBackColor = true;
            this.chkTrainer.CheckedChanged += new System.EventHandler(this.chkTrainer_CheckedChanged);
            // 
            // chkBusconflict
            // 
            this.chkBusconflict.AutoSize = true;
            this.chkBusconflict.Location = new System.Drawing.Point(8, 80);
            this.chkBusconflict.Name = "chkBusconflict";
            this.chkBusconflict.Size = new System.Drawing.Size(87, 17);
            this.chkBusconflict.TabIndex = 16;
            this.chkBusconflict.Text = "Bus Conflicts";
            this.chkBusconflict.UseVisualStyleBackColor = true;
            this.chkBusconflict.CheckedChanged += new System.EventHandler(this.chkBusconflict_CheckedChanged);
            // 
            // chkBattery
            // 
            this.chkBattery.AutoSize = true;
            this.chkBattery.Location = new System.Drawing.Point(8, 11);
            this.chkBattery.Name = "chkBattery";
            this.chkBattery.Size = new System.Drawing.Size(59, 17);
            this.chkBattery.TabIndex = 15;
            this.chkBattery.Text = "Battery";
            this.chkBattery.UseVisualStyleBackColor = true;
            this.chkBattery.CheckedChanged += new System.EventHandler(this.chkBattery_CheckedChanged);
            // 
            // lnkNesdev
            // 
            this.lnkNesdev.AutoSize = true;
            this.lnkNesdev.Location = new System.Drawing.Point(94, 16);
            this.lnkNesdev.Name = "lnkNesdev";
            this.lnkNesdev.Size = new System.Drawing.Size(46, 13);
            this.lnkNesdev.TabIndex = 3;
            this.lnkNesdev.TabStop = true;
            this.lnkNesdev.Text = "NesDev";
            this.lnkNesdev.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNesdev_LinkClicked);
            // 
            // lnkMapperdoc
            // 
            this.lnkMapperdoc.AutoSize = true;
            this.lnkMapperdoc.Location = new System.Drawing.Point(94, 29);
            this.lnkMapperdoc.Name = "lrkMapperdoc";
            this.lnkMapperdoc.Size = new System.Drawing.Size(71, 13);
            this.lnkMapperdoc.TabIndex = 4;
            this.lnkMapperdoc.TabStop = true;
            this.lnkMapperdoc.Text = "Mapper Docs";
            this.lnkMapperdoc.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMapperdoc_LinkClicked);
            // 
            // HeaderEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtRamcount);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtChrcount);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPrgCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboPal);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkPalFlag);
            this.Controls.Add(this.chkSram);
            this.Controls.Add(this.chkVsunisytem);
            this.Controls.Add(this.chkPlaychoice);
            this.Controls.Add(this.chkTrainer);
            this.Controls.Add(this.chkBusconflict);
            this.Controls.Add(this.chkBattery);
            this.Name = "HeaderEditor";
            this.Size = new System.Drawing.Size(320, 252);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMapper)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtRamcount;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtChrcount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPrgCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cboPal;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblMapperName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radFourscreen;
        private System.Windows.Forms.RadioButton radVMirror;
        private System.Windows.Forms.RadioButton radHmirror;
        private System.Windows.Forms.CheckBox chkPalFlag;
        private System.Windows.Forms.CheckBox chkSram;
        private System.Windows.Forms.CheckBox chkVsunisytem;
        private System.Windows.Forms.CheckBox chkPlaychoice;
        private System.Windows.Forms.CheckBox chkTrainer;
        private System.Windows.Forms.CheckBox chkBusconflict;
        private System.Windows.Forms.CheckBox chkBattery;
        private System.Windows.Forms.NumericUpDown nudMapper;
        private System.Windows.Forms.LinkLabel lnkMapperdoc;
        private System.Windows.Forms.LinkLabel lnkNesdev;
    }
}
