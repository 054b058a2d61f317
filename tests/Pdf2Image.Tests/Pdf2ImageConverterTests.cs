/*
 * Checks Pdf2ImageConverter against a two-page PDF: the page count, page sizes in points,
 * rendering to an in-memory bitmap, rendering a page range to numbered files, and the error it
 * raises for a file that is not a PDF. xUnit creates a new instance for each test, so each test
 * gets its own temporary directory, which Dispose deletes.
 */
using System;
using System.Drawing;
using System.IO;
using Pdf2Image;
using Xunit;

namespace Pdf2Image.Tests
{
    // two-pages.pdf: page 1 is 200 x 100 points with a blue box, page 2 is 120 x 300 with a red box.
    public class Pdf2ImageConverterTests : IDisposable
    {
        /// <summary>
        /// The PDF is read from the test binaries' directory, so it has to be copied to the output
        /// folder.
        /// </summary>
        static readonly string Pdf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "two-pages.pdf");
        readonly string dir = Path.Combine(Path.GetTempPath(), "pdf2image-" + Guid.NewGuid().ToString("N"));

        public Pdf2ImageConverterTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void GetPageCount_counts_the_pages()
        {
            Assert.Equal(2, new Pdf2ImageConverter(Pdf).GetPageCount());
        }

        [Fact]
        public void GetPageSize_reads_each_page_box_and_gives_zero_outside_the_document()
        {
            Pdf2ImageConverter pdf = new Pdf2ImageConverter(Pdf);
            pdf.GetPageSize(1, out int w1, out int h1);
            pdf.GetPageSize(2, out int w2, out int h2);
            // Page 3 is past the end of the document, and the expected result for it is 0 by 0
            // rather than an exception.
            pdf.GetPageSize(3, out int w3, out int h3);
            Assert.Equal(new[] { 200, 100, 120, 300, 0, 0 }, new[] { w1, h1, w2, h2, w3, h3 });
        }

        [Fact]
        public void GetImage_renders_a_page_to_a_bitmap_at_the_resolution_or_at_the_asked_size()
        {
            Pdf2ImageConverter pdf = new Pdf2ImageConverter(Pdf);
            // At 144 dpi, twice the 72 points per inch, the 120 x 300 point page renders at 240 x
            // 600 pixels. Its centre pixel, (120, 300), falls in the red box.
            using (Bitmap page = pdf.GetImage(2, 144, Pdf2ImageFormat.PNG))
            {
                Assert.Equal(new Size(240, 600), page.Size);
                Color c = page.GetPixel(120, 300);
                Assert.True(c.R > 200 && c.G < 50 && c.B < 50, c.ToString());
            }
            // An explicit 50 x 40 size overrides the size the resolution would give (200 x 100 at
            // 72 dpi).
            using (Bitmap scaled = pdf.GetImage(1, 72, 50, 40, Pdf2ImageFormat.JPG))
            {
                Assert.Equal(new Size(50, 40), scaled.Size);
                Color c = scaled.GetPixel(25, 20);
                Assert.True(c.B > 200 && c.R < 50, c.ToString());
            }
        }

        [Theory]
        [InlineData(Pdf2ImageFormat.PNG, "png")]
        [InlineData(Pdf2ImageFormat.TIFF_24BIT_COLOR, "tif")]
        public void GetImage_writes_each_page_of_the_range_to_a_file(Pdf2ImageFormat format, string ext)
        {
            // %d in the output path is replaced by each page number, giving page1 and page2. At 72
            // dpi the pixel sizes equal the point sizes.
            new Pdf2ImageConverter(Pdf).GetImage(Path.Combine(dir, "page%d." + ext), 1, 2, 72, format);
            using (Bitmap p1 = new Bitmap(Path.Combine(dir, "page1." + ext)))
            using (Bitmap p2 = new Bitmap(Path.Combine(dir, "page2." + ext)))
            {
                Assert.Equal(new Size(200, 100), p1.Size);
                Assert.Equal(new Size(120, 300), p2.Size);
            }
        }

        [Fact]
        public void GetImage_of_a_file_that_is_not_a_pdf_throws_naming_the_file()
        {
            string notPdf = Path.Combine(dir, "not-a-pdf.pdf");
            File.WriteAllText(notPdf, "this is plain text, not a PDF");
            // Assert.Throws needs exactly System.Exception here, not a subclass. The message has
            // to name the file that failed.
            Exception e = Assert.Throws<Exception>(() => new Pdf2ImageConverter(notPdf).GetImage(Path.Combine(dir, "x.png"), 1, 1, 72, Pdf2ImageFormat.PNG));
            Assert.Contains("Ghostscript fatal error processing file \"" + notPdf + "\"", e.Message);
        }
    }
}
