/*
 * Edits an NES ROM header through a user control. Loading takes a working copy of the ROM from the
 * document, and ShowHeader pushes each header field into the checkboxes, combo box, text boxes,
 * radio buttons and mapper spinner. Each control's change handler writes its value back into
 * Rom.Header. The shared Updating flag keeps those handlers from writing while ShowHeader fills
 * the controls, because setting Checked, Text or Value raises the same events. The mapper spinner
 * also decides whether the docs link is shown, by looking for a static MapperDocs property named
 * after the mapper number.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Romulus.Nes;
using Romulus.Plugin;
using System.Reflection;

namespace SolteLio
{
	[StandardEditor]
	public partial class HeaderEditor : UserControl, IRomEditorComponent
	{
        public Rom Rom { get; private set; }

        public IEditorHost Host { get; private set; }

        public NesHeader Header { get; private set; }

        public HeaderEditor()
		{
			InitializeComponent();
			this.Text = "Header";
		}

		/// <summary>
		/// True only while ShowHeader is filling the controls. Every handler that writes to the
		/// header checks it first.
		/// </summary>
		private bool Updating { get; set; }

		private void ShowHeader(NesHeader header)
		{
			// Raised before any control is touched, so the events fired by these assignments do
			// not write the displayed values back into the header.
			Updating = true;
			Header = header;
			chkBattery.Checked = header.BatteryPacked;
			chkPalFlag.Checked = header.PalFlagA;
			chkTrainer.Checked = header.HasTrainer;
			chkBusconflict.Checked = header.HasBusConflicts;
			chkSram.Checked = header.SRamFlag;
			chkVsunisytem.Checked = header.VsUnisystem;
			chkPlaychoice.Checked = header.PlayChoice10;
			// The combo box's four items are in the same order as the numeric PalMode values, so
			// the enum is cast straight to an index. cboPal_SelectedIndexChanged casts the index
			// back the same way.
			cboPal.SelectedIndex = (int)header.PalFlagB;
			ShowMapper();
			txtPrgCount.Text = header.PrgRomCount.ToString();
            txtChrcount.Text = header.ChrRomCount.ToString();
            txtRamcount.Text = header.PrgRamCount.ToString();
			switch(header.Mirroring)
			{
				case Mirroring.Horizontal:
					radHmirror.Checked = true;
					break;
				case Mirroring.Vertical:
					radVMirror.Checked = true;
					break;
				case Mirroring.FourScreen:
					radFourscreen.Checked = true;
					break;
				default:
					// Any other mirroring value leaves none of the three buttons selected.
					radHmirror.Checked = radVMirror.Checked = radFourscreen.Checked = false;
					break;
			}
			Updating = false;
		}

        void ShowMapper()
        {
            // When this changes the spinner, nudMapper_ValueChanged runs while Updating is still
            // true. It skips the header write but still refreshes the docs link.
            nudMapper.Value = (int)Header.Mapper;
            ShowMapperName();
        }

		void ShowMapperName()
		{
            // Underscores in the enum name become spaces, so a name such as A_B is shown as "A B".
            lblMapperName.Text = Rom.Header.Mapper.ToString().Replace('_', ' ');
		}

		void IRomEditorComponent.LoadRomFrom(RomDocument romDoc)
		{
            // Edits go to this working copy rather than to the document's ROM.
            Rom = romDoc.GetNewWorkingCopy();
			ShowHeader(Rom.Header);
		}

		void IEditorComponent.SetHost(IEditorHost host)
		{
			Host = host;
		}

        object IEditorComponent.GetProxy(Type type)
        {
            return null;
        }

        void IEditorComponent.Initialize()
		{
		}

        void IRomEditorComponent.CommitChanges()
		{
		}

        void IRomEditorComponent.BeforeExternalUpdate()
        { }

        void IRomEditorComponent.NotifyExternalChanges()
		{
			// Redisplays the same header object so that changes made elsewhere show up in the
			// controls.
			ShowHeader(Header);
		}

        private void chkBattery_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
				Rom.Header.BatteryPacked = chkBattery.Checked;
			}
		}

		private void chkPalFlag_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.PalFlagA = chkPalFlag.Checked;
			}
		}

		private void chkTrainer_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.HasTrainer = chkTrainer.Checked;
			}
		}

		private void chkBusconflict_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.HasBusConflicts = chkBusconflict.Checked;
			}
		}

		private void chkSram_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.SRamFlag = chkSram.Checked;
			}
		}

		private void chkVsunisytem_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.VsUnisystem = chkVsunisytem.Checked;
			}
		}

		private void chkPlaychoice_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.PlayChoice10 = chkPlaychoice.Checked;
			}
		}

		private void cboPal_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
                Rom.Header.PalFlagB = (PalMode)cboPal.SelectedIndex;
			}
		}

		private void txtPrgCount_TextChanged(object sender, EventArgs e)
		{
			int n;
			if (!Updating && Int32.TryParse(txtPrgCount.Text, out n))
			{
				// The cast to byte is unchecked, so 300 is stored as 44 and -1 as 255.
				// txtPrgCount_Leave then shows the stored value. Text that fails to parse leaves
				// the header unchanged.
				Rom.Header.PrgRomCount = (byte)n;
			}
		}

		private void txtPrgCount_Leave(object sender, EventArgs e)
		{
			// Replaces whatever was typed with the value actually held, including a truncated or
			// unparsed entry.
			txtPrgCount.Text = Rom.Header.PrgRomCount.ToString();
		}

		private void txtChrcount_TextChanged(object sender, EventArgs e)
		{
			int n;
            if (!Updating && Int32.TryParse(txtChrcount.Text, out n))
			{
                // Same byte truncation as the PRG count: 256 is stored as 0.
                Rom.Header.ChrRomCount = (byte)n;
			}
		}

		private void txtChrcount_Leave(object sender, EventArgs e)
		{
            txtChrcount.Text = Rom.Header.ChrRomCount.ToString();
		}

		private void txtRamcount_TextChanged(object sender, EventArgs e)
		{
			int n;
			if (!Updating && Int32.TryParse(txtRamcount.Text, out n))
			{
                // Same byte truncation as the PRG count.
                Rom.Header.PrgRamCount = (byte)n;
			}
		}

		private void txtRamcount_Leave(object sender, EventArgs e)
		{
            txtRamcount.Text = Rom.Header.PrgRamCount.ToString();
		}

		private void radHmirror_CheckedChanged(object sender, EventArgs e)
		{
			if (!Updating)
			{
				// All three radio buttons share this handler, and it fires for the button being
				// unchecked as well as the one being checked. Reading whichever button is now
				// checked makes both events write the same value. If none is checked, the header
				// is unchanged.
				if (radHmirror.Checked)
				{
                    Rom.Header.Mirroring = Mirroring.Horizontal;
				}
				else if (radVMirror.Checked)
				{
                    Rom.Header.Mirroring = Mirroring.Vertical;
				}
				else if (radFourscreen.Checked)
				{
                    Rom.Header.Mirroring = Mirroring.FourScreen;
				}
			}
		}

        private void nudMapper_ValueChanged(object sender, EventArgs e)
        {
            if (!Updating)
            {
                // The spinner's range is 0 to 255, so the decimal Value fits in a byte before it
                // is cast to MapperType.
                Rom.Header.Mapper = (MapperType)(byte)nudMapper.Value;
                ShowMapperName();
            }
            // This lookup sits outside the Updating guard, so link visibility is also refreshed
            // when ShowHeader sets the spinner.
            Type doc = typeof(MapperDocs);
            // The number is zero-padded to three digits: mapper 4 gives "_004".
            string name = "_" + nudMapper.Value.ToString().PadLeft(3, '0');
            PropertyInfo prop = doc.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            lnkMapperdoc.Visible = prop != null;
        }

        private void lnkNesdev_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the same three-digit padding as the MapperDocs property names, and opens the
            // address with the system's default handler.
            string url = "http://wiki.nesdev.com/w/index.php/INES_Mapper_" + nudMapper.Value.ToString().PadLeft(3, '0');
            System.Diagnostics.Process.Start(url);
        }

        private void lnkMapperdoc_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Type doc = typeof(MapperDocs);
            string name = "_" + nudMapper.Value.ToString().PadLeft(3, '0');
            PropertyInfo prop = doc.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // The property can be missing even if the link was visible earlier, so the lookup is
            // repeated here before its value is read.
            if (prop == null)
            {
                MessageBox.Show("No mapper docs available for this mapper.");
                return;
            }
            Program.ShowTextInfo("Mapper " + nudMapper.Value.ToString(), (string)prop.GetValue(null, null), true);
        }
    }
}
