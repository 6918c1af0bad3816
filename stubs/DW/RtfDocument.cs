// Stand-in for the DW.RtfWriter library's document, paragraph and character format types, which can't be had
// here; only the members SuiteNES's PluginRtfGenerator and the vendored rtf_writer.cs use.
using System;
using System.Collections.Generic;

namespace DW.RtfWriter
{
    public enum Lcid
    {
        English = 1033
    }

    /// <summary>Handle of a font in a document's font table.</summary>
    public class FontDescriptor
    {
        internal FontDescriptor(int index)
        {
            Index = index;
        }

        internal int Index { get; }
    }

    public class Margins
    {
    }

    public class RtfCharFormat
    {
        public FontDescriptor Font { get; set; }

        /// <summary>Size in points.</summary>
        public float FontSize { get; set; }
    }

    public class RtfDocument : RtfRenderable
    {
        private readonly PaperSize paper;
        private readonly PaperOrientation orientation;
        private readonly Lcid lcid;
        private readonly List<string> fonts = new List<string>();
        private readonly List<RtfParagraph> paragraphs = new List<RtfParagraph>();

        public RtfDocument(PaperSize paper, PaperOrientation orientation, Lcid lcid)
        {
            this.paper = paper;
            this.orientation = orientation;
            this.lcid = lcid;
        }

        public RtfCharFormat DefaultCharFormat { get; } = new RtfCharFormat();

        /// <summary>Adds the font to the font table once; the same name gives the same entry.</summary>
        public FontDescriptor createFont(string fontName)
        {
            if (!fonts.Contains(fontName))
                fonts.Add(fontName);
            return new FontDescriptor(fonts.IndexOf(fontName));
        }

        public RtfParagraph addParagraph()
        {
            var paragraph = new RtfParagraph();
            paragraphs.Add(paragraph);
            return paragraph;
        }

        internal override string render()
        {
            throw new NotImplementedException("placeholder, issue G");
        }
    }

    public class RtfParagraph : RtfRenderable
    {
        private RtfCharFormat charFormat;

        public string Text { get; set; }

        /// <summary>Left indent of every line, in points.</summary>
        public float LineIndent { get; set; }

        /// <summary>Indent of the first line relative to LineIndent, in points; negative for a hanging indent.</summary>
        public float FirstLineIndent { get; set; }

        /// <summary>Tab stop positions, in points.</summary>
        public List<float> TabStops { get; } = new List<float>();

        public bool Bullet { get; set; }

        /// <summary>The character format of the whole paragraph, made on first call.</summary>
        public RtfCharFormat addCharFormat()
        {
            return charFormat ?? (charFormat = new RtfCharFormat());
        }

        internal override string render()
        {
            throw new NotImplementedException("placeholder, issue G");
        }
    }
}
