// Stand-in for the DW.RtfWriter library's document, paragraph and character format types, which can't be had
// here; only the members SuiteNES's PluginRtfGenerator and the vendored rtf_writer.cs use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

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
		private readonly Lcid lcid;
		private readonly List<string> fonts = new List<string>();
		private readonly List<RtfParagraph> paragraphs = new List<RtfParagraph>();

		/// <summary>The page is always Letter and Portrait, the only ones SuiteNES passes.</summary>
		public RtfDocument(PaperSize paper, PaperOrientation orientation, Lcid lcid)
		{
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
			var rtf = new StringBuilder();
			rtf.Append(@"{\rtf1\ansi\ansicpg1252\uc1\deff0\deflang").Append((int)lcid).Append(@"{\fonttbl");
			for (int i = 0; i < fonts.Count; i++)
				rtf.Append(@"{\f").Append(i).Append(@"\fnil ").Append(RtfText.Escape(fonts[i])).Append(";}");
			rtf.Append("}\r\n");
			// Letter paper in twips (1/20 point).
			rtf.Append(@"\paperw12240\paperh15840");
			rtf.Append(RtfText.Format(DefaultCharFormat)).Append("\r\n");
			foreach (var paragraph in paragraphs)
				rtf.Append(paragraph.render()).Append("\r\n");
			return rtf.Append("}").ToString();
		}
	}

	static class RtfText
	{
		/// <summary>Points to twips.</summary>
		internal static int Twips(float points)
		{
			return (int)Math.Round(points * 20);
		}

		internal static string Format(RtfCharFormat format)
		{
			var rtf = new StringBuilder();
			if (format.Font != null)
				rtf.Append(@"\f").Append(format.Font.Index);
			if (format.FontSize > 0)
				rtf.Append(@"\fs").Append((int)Math.Round(format.FontSize * 2));
			return rtf.ToString();
		}

		/// <summary>Escapes RTF's special characters; tabs and line breaks become control words
		/// and non-ASCII characters Unicode escapes.</summary>
		internal static string Escape(string text)
		{
			var rtf = new StringBuilder();
			foreach (char c in text ?? String.Empty)
			{
				if (c == '\\' || c == '{' || c == '}')
					rtf.Append('\\').Append(c);
				else if (c == '\t')
					rtf.Append(@"\tab ");
				else if (c == '\n')
					rtf.Append(@"\line ");
				else if (c > 127)
					rtf.Append(@"\u").Append(((short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
				else if (c != '\r')
					rtf.Append(c);
			}
			return rtf.ToString();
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
			var rtf = new StringBuilder(@"{\pard");
			if (LineIndent != 0)
				rtf.Append(@"\li").Append(RtfText.Twips(LineIndent));
			if (FirstLineIndent != 0)
				rtf.Append(@"\fi").Append(RtfText.Twips(FirstLineIndent));
			foreach (float stop in TabStops)
				rtf.Append(@"\tx").Append(RtfText.Twips(stop));
			if (charFormat != null)
				rtf.Append(RtfText.Format(charFormat));
			rtf.Append(' ');
			if (Bullet)
				rtf.Append(@"\u8226?\tab ");
			return rtf.Append(RtfText.Escape(Text)).Append(@"\par}").ToString();
		}
	}
}
