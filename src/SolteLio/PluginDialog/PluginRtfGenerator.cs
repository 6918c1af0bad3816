/*
 * Builds an RTF description of one plugin assembly: a large title, version and author lines, an
 * optional description, URL and module path, and a bulleted list of editor plugins. All text uses
 * one font at size 10 except the title at 18. Each call to GenerateRtf creates a fresh document
 * from the assembly's current values and returns its rendered string.
 */
using System;
using System.Drawing;
using DW.RtfWriter;

namespace SolteLio.PluginDialog
{
    class PluginRtfGenerator
    {
        private PluginAssembly assembly;
        private const int LargeFontSize = 18;
        private const int NormalFontSize = 10;

        public PluginRtfGenerator(PluginAssembly pluginAssembly)
        {
            assembly = pluginAssembly;
        }

        public String GenerateRtf()
        {
            RtfDocument doc = new RtfDocument(PaperSize.Letter, PaperOrientation.Portrait, Lcid.English);
            FontDescriptor font = doc.createFont("Trebuchet MS");

            doc.DefaultCharFormat.Font = font;
            doc.DefaultCharFormat.FontSize = NormalFontSize;

            RtfParagraph title = doc.addParagraph();
            RtfCharFormat charFormat = title.addCharFormat();
            charFormat.FontSize = LargeFontSize;
            title.Text = assembly.Name;

            RtfParagraph version = doc.addParagraph();
            // A null version gives a placeholder line rather than a bare "Version ".
            if (assembly.Version == null)
            {
                version.Text = "Version not specified";
            }
            else
            {
                version.Text = "Version " + assembly.Version;
            }

            RtfParagraph author = doc.addParagraph();
            if (String.IsNullOrEmpty(assembly.Copyright))
            {
                if (String.IsNullOrEmpty(assembly.Author))
                {
                    author.Text = "Author not specified";
                }
                else
                {
                    author.Text = assembly.Author;
                }
            }
            else
            {
                // Both "(C)" and "(c)" become the © sign, so "(C) Name" reads "© Name"; other
                // spellings are left as they are.
                String copyright = assembly.Copyright.Replace("(C)", "©").Replace("(c)", "©");
                author.Text = copyright;
            }

            if (!String.IsNullOrEmpty(assembly.ShortDescription))
            {
                // Empty paragraphs act as blank lines between sections.
                doc.addParagraph();

                RtfParagraph description = doc.addParagraph();
                description.Text = assembly.ShortDescription;
            }

            doc.addParagraph();

            if (!String.IsNullOrEmpty(assembly.URL))
            {
                RtfParagraph url = doc.addParagraph();
                // Hanging indent: the first line starts 72 to the left of the body, so the label
                // sits at the margin and the tab jumps to 72, where the value and any wrapped
                // lines align.
                url.LineIndent = 72;
                url.FirstLineIndent = -72;
                url.TabStops.Add(72);
                url.TabStops.Add(73);
                url.Text = "URL\t" + assembly.URL;
            }

            if (!String.IsNullOrEmpty(assembly.AssemblyPath))
            {
                RtfParagraph module = doc.addParagraph();
                module.LineIndent = 72;
                module.FirstLineIndent = -72;
                module.TabStops.Add(72);
                module.TabStops.Add(73);
                module.Text = "Module\t" + assembly.AssemblyPath;
            }

            // editor plugins
            if (assembly.EditorPlugins.Count > 0)
            {
                RtfParagraph editorTitle = doc.addParagraph();
                editorTitle.Text = "Editors:";

                // loop over each plugin
                for (int i = 0; i < assembly.EditorPlugins.Count; ++i)
                {
                    AddPluginInfo(doc, assembly.EditorPlugins[i]);
                }
            }

            return doc.render();
        }

        private void AddPluginInfo(RtfDocument doc, EditorPluginInfo plugin)
        {
            RtfParagraph para = doc.addParagraph();
            para.Bullet = true;
            para.LineIndent = 72;
            // A first-line indent of -12 lets the bullet hang just left of the plugin name, whose
            // text starts at 72.
            para.FirstLineIndent = -12;
            para.Text = plugin.Name;
        }
    }
}
