// Stand-in for Aspose.Words (paid, not served here): formatting and style types used by
// src/ExportToWord.cs and src/Control/Report/ExportNormalToWord.cs - Font, ParagraphFormat,
// PageSetup, Style, StyleCollection, BorderCollection and the enums those callers name.
// Own code written from those callers; only the members they call.
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Words
{
    /// <summary>
    /// Run formatting. An unset property is inherited from the styles when the file is written.
    /// </summary>
    public class Font
    {
        internal string NameValue;
        internal double? SizeValue;
        internal bool? BoldValue;

        /// <summary>
        /// Sets the ASCII, other (hAnsi), East Asian and complex-script font names together.
        /// </summary>
        public string Name
        {
            get { return NameValue ?? "Times New Roman"; }
            set { NameValue = value; }
        }

        public double Size
        {
            get { return SizeValue ?? 12.0; }
            set { SizeValue = value; }
        }

        public bool Bold
        {
            get { return BoldValue ?? false; }
            set { BoldValue = value; }
        }

        internal Font Clone()
        {
            return (Font)MemberwiseClone();
        }
    }

    public class ParagraphFormat
    {
        internal ParagraphAlignment? AlignmentValue;
        internal LineSpacingRule? LineSpacingRuleValue;
        internal double? LineSpacingValue;

        public ParagraphAlignment Alignment
        {
            get { return AlignmentValue ?? ParagraphAlignment.Left; }
            set { AlignmentValue = value; }
        }

        public LineSpacingRule LineSpacingRule
        {
            get { return LineSpacingRuleValue ?? LineSpacingRule.Multiple; }
            set { LineSpacingRuleValue = value; }
        }

        /// <summary>
        /// In points; with LineSpacingRule.Multiple 12 is single spacing.
        /// </summary>
        public double LineSpacing
        {
            get { return LineSpacingValue ?? 12.0; }
            set { LineSpacingValue = value; }
        }

        /// <summary>
        /// Removes the direct paragraph formatting, so the style's applies.
        /// </summary>
        public void ClearFormatting()
        {
            AlignmentValue = null;
            LineSpacingRuleValue = null;
            LineSpacingValue = null;
        }

        internal ParagraphFormat Clone()
        {
            return (ParagraphFormat)MemberwiseClone();
        }
    }

    /// <summary>
    /// Page setup of a section, in points. A new section is Letter with Word's default margins.
    /// </summary>
    public class PageSetup
    {
        public PaperSize PaperSize { get; set; } = PaperSize.Letter;
        public double TopMargin { get; set; } = 72.0;
        public double BottomMargin { get; set; } = 72.0;
        public double LeftMargin { get; set; } = 90.0;
        public double RightMargin { get; set; } = 90.0;
        public double HeaderDistance { get; set; } = 36.0;
        public double FooterDistance { get; set; } = 36.0;
        public SectionLayoutMode LayoutMode { get; set; } = SectionLayoutMode.Default;
        public int LinesPerPage { get; set; } = 44;

        internal double PageWidth
        {
            get { return PaperSize == PaperSize.A4 ? 595.3 : 612.0; }
        }

        internal double PageHeight
        {
            get { return PaperSize == PaperSize.A4 ? 841.9 : 792.0; }
        }
    }

    public class Style
    {
        private readonly string _name;
        private readonly ParagraphFormat _paragraphFormat = new ParagraphFormat();
        private readonly Font _font = new Font();
        internal readonly StyleType Type;
        internal readonly StyleIdentifier? Identifier;

        internal Style(StyleType type, string name, StyleIdentifier? identifier)
        {
            Type = type;
            _name = name;
            Identifier = identifier;
        }

        public string Name
        {
            get { return _name; }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return _paragraphFormat; }
        }

        public Font Font
        {
            get { return _font; }
        }

        internal string StyleId
        {
            get { return _name.Replace(" ", ""); }
        }
    }

    /// <summary>
    /// Seeded with "Normal" (Times New Roman 12 pt) and "Table Normal", the two styles of a new
    /// Aspose document that the callers look for.
    /// </summary>
    public class StyleCollection : IEnumerable<Style>
    {
        private readonly List<Style> _styles = new List<Style>();

        internal StyleCollection()
        {
            Style normal = new Style(StyleType.Paragraph, "Normal", StyleIdentifier.Normal);
            normal.Font.Name = "Times New Roman";
            normal.Font.Size = 12.0;
            _styles.Add(normal);
            _styles.Add(new Style(StyleType.Table, "Table Normal", null));
        }

        public int Count
        {
            get { return _styles.Count; }
        }

        public Style this[StyleIdentifier sti]
        {
            get
            {
                foreach (Style style in _styles)
                {
                    if (style.Identifier == sti)
                        return style;
                }
                return null;
            }
        }

        public Style Add(StyleType type, string name)
        {
            Style style = new Style(type, name, null);
            _styles.Add(style);
            return style;
        }

        public IEnumerator<Style> GetEnumerator()
        {
            return _styles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The four borders of a cell, set together.
    /// </summary>
    public class BorderCollection
    {
        public LineStyle LineStyle { get; set; } = LineStyle.None;
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;

        internal BorderCollection Clone()
        {
            return (BorderCollection)MemberwiseClone();
        }
    }

    public enum ParagraphAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum LineSpacingRule
    {
        Multiple = 2,
    }

    public enum StyleType
    {
        Paragraph = 1,
        Table = 3,
    }

    public enum StyleIdentifier
    {
        Normal = 0,
    }

    public enum LineStyle
    {
        None = 0,
        Single = 1,
    }

    public enum HeightRule
    {
        AtLeast = 0,
        Auto = 2,
    }

    public enum HeaderFooterType
    {
        HeaderPrimary = 1,
        FooterPrimary = 3,
    }

    public enum SectionLayoutMode
    {
        Default = 0,
        LineGrid = 2,
    }

    public enum PaperSize
    {
        A4 = 1,
        Letter = 9,
    }

    public enum SaveFormat
    {
        Doc = 10,
    }
}
