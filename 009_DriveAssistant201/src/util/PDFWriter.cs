using System;
using System.Collections.Generic;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace DriveAssistant_2_0_1.util
{
    /// <summary>
    /// Writes the device configuration as a table into a PDF file (A4, one line per row, more
    /// pages as needed). getTitle and getRows are written by each plug-in in its own part of this
    /// class (the Drive Assistant's: PDFWriterRows.cs); the first row is the table head.
    /// </summary>
    public partial class PDFWriter
    {
        private const double MARGIN = 40;
        private const double LINE = 14;

        static PDFWriter()
        {
            // the Core build of PDFsharp takes Arial from the Windows fonts
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }

        private partial string getTitle();

        private partial List<string[]> getRows();

        public void write(string file)
        {
            writeTable(file, getTitle(), getRows());
        }

        public static void writeTable(string file, string title, List<string[]> rows)
        {
            PdfDocument document = new PdfDocument();
            document.Info.Title = title;
            XFont titleFont = new XFont("Arial", 14, XFontStyleEx.Bold);
            XFont headFont = new XFont("Arial", 9, XFontStyleEx.Bold);
            XFont font = new XFont("Arial", 9, XFontStyleEx.Regular);

            PdfPage page = null;
            XGraphics gfx = null;
            double y = 0;
            for (int r = 0; r < rows.Count; r++)
            {
                if (page == null || y > page.Height.Point - MARGIN - LINE)
                {
                    if (gfx != null)
                    {
                        gfx.Dispose();
                    }
                    page = document.AddPage();
                    gfx = XGraphics.FromPdfPage(page);
                    y = MARGIN;
                    if (document.PageCount == 1)
                    {
                        gfx.DrawString(title, titleFont, XBrushes.Black, new XRect(MARGIN, y, page.Width.Point - 2 * MARGIN, 2 * LINE), XStringFormats.TopLeft);
                        y += 2 * LINE;
                    }
                }

                // the first column holds the names and gets half of the width
                string[] row = rows[r];
                double width = page.Width.Point - 2 * MARGIN;
                double x = MARGIN;
                for (int c = 0; c < row.Length; c++)
                {
                    double w = c == 0 ? width / 2 : width / 2 / Math.Max(1, row.Length - 1);
                    gfx.DrawString(row[c] ?? "", r == 0 ? headFont : font, XBrushes.Black, new XRect(x, y, w, LINE), XStringFormats.TopLeft);
                    x += w;
                }
                y += LINE;
            }
            if (gfx != null)
            {
                gfx.Dispose();
            }
            if (document.PageCount == 0)
            {
                document.AddPage();
            }
            document.Save(file);
        }
    }
}
