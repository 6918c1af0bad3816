using System;
using System.Windows.Forms;
using Romulus.Plugin;

namespace SolteLio
{
    /// <summary>
    /// Keeps one button per open document on a tool strip.
    /// </summary>
    class DocumentStripManager
    {
        ToolStrip strip;

        public DocumentStripManager(ToolStrip strip)
        {
            this.strip = strip;
        }

        /// <summary>Raised when the user clicks a document's button; the value is the document's form.</summary>
        public event EventHandler<EventArgs<Form>> FormNeedsFocusin;

        /// <summary>
        /// Adds a button captioned with the form's title (the document's file or project name), which
        /// follows later changes of the title.
        /// </summary>
        public void AddItem(Form form, RomDocument document)
        {
            var button = new ToolStripButton(form.Text);
            button.Tag = form;
            button.Click += Button_Click;
            form.TextChanged += Form_TextChanged;
            strip.Items.Add(button);
        }

        public void RemoveItem(Form form)
        {
            var button = GetButton(form);
            if (button != null)
            {
                form.TextChanged -= Form_TextChanged;
                button.Dispose();
            }
        }

        /// <summary>Checks the button of the given form and unchecks every other one.</summary>
        public void ShowFocus(Form form)
        {
            foreach (ToolStripItem item in strip.Items)
            {
                var button = item as ToolStripButton;
                if (button != null)
                {
                    button.Checked = button.Tag == form;
                }
            }
        }

        ToolStripButton GetButton(Form form)
        {
            foreach (ToolStripItem item in strip.Items)
            {
                if (item.Tag == form)
                {
                    return item as ToolStripButton;
                }
            }
            return null;
        }

        void Button_Click(object sender, EventArgs e)
        {
            FormNeedsFocusin.Raise(this, new EventArgs<Form>((Form)((ToolStripItem)sender).Tag));
        }

        void Form_TextChanged(object sender, EventArgs e)
        {
            GetButton((Form)sender).Text = ((Form)sender).Text;
        }
    }
}
