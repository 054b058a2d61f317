/*
 * Converts PDF pages to image files or Bitmaps by driving the Ghostscript DLL through its C API,
 * and estimates page counts and page sizes by scanning the PDF as raw text. The file form of
 * GetImage maps the format enum to a Ghostscript device name, builds an argument list with GetArgs
 * and runs it through CallAPI, retrying with fewer options when the exit code is fatal. The Bitmap
 * overloads render one page to a temp file through that method and load the result. CallAPI pins
 * ANSI copies of the arguments, creates an instance, runs it and cleans up in a finally block.
 * readPdfContent loads the text once into pdfText and fills pages with offsets, which GetPageCount
 * and GetPageSize then read.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Specialized;

namespace Pdf2Image
{
    
    //***********************************************************************//
    public enum Pdf2ImageFormat : int  
    {
        /// <summary>
        /// Values are grouped by family: 10s for JPEG, 20s for PNG, 30s and 50s for TIFF, 40s for
        /// BMP. GetImage maps each one to a device name and throws on any other value.
        /// </summary>
        JPG = 10, 

        PNG = 20, 
        PNG_GRAYSCALE = 21, 
        
        TIFF_GRAYSCALE = 30, 
        TIFF_12BIT_COLOR = 31, 
        TIFF_24BIT_COLOR = 32, 
        TIFF_G3_FAX_WOUT_EOLS = 33, 
        TIFF_G3_FAX_WITH_EOLS = 54, 
        TIFF_G3_2D = 55, 
        TIFF_G4 = 56, 
        TIFF_LZW = 57, 
        TIFF_PACKBITS = 58, 
        
        BMP_8BIT_COLOR = 40, 
        BMP_24BITCOLOR = 41 
    }
    //***********************************************************************//
    enum SafeLevel 
    {
        /// <summary>
        /// Each level removes options from the Ghostscript argument list. GetImage tries the levels
        /// in this order, moving to the next only after a fatal exit code.
        /// </summary>
        COMPLETE_FEATURES,
        IGNORE_CIE,
        IGNORE_CIE_AND_CROPBOX
    }

    //***********************************************************************//
    public class Pdf2ImageConverter 
    {
        /// <summary>
        /// Set by gsapi_new_instance on every CallAPI and released in Cleanup at the end of that
        /// same call, so it never outlives one call.
        /// </summary>
        IntPtr gsInstancePtr;
        /// <summary>
        /// Pinned handle for the array of argument pointers that is passed to Ghostscript as argv.
        /// </summary>
        GCHandle argPtrsHandle;
        /// <summary>
        /// One pinned handle per argument string. All of them are freed by Cleanup at the end of
        /// each CallAPI.
        /// </summary>
        GCHandle[] argStrHandles;

        //***********************************************************************//
        [DllImport("gsdll32.dll", EntryPoint = "gsapi_new_instance")]
        private static extern int CreateAPIInstance(out IntPtr pinstance,
            IntPtr caller_handle);

        //***********************************************************************//
        [DllImport("gsdll32.dll", EntryPoint = "gsapi_init_with_args")]
        private static extern int InitAPI(IntPtr instance, int argc,
            IntPtr argv);

        //***********************************************************************//
        [DllImport("gsdll32.dll", EntryPoint = "gsapi_exit")]
        private static extern int ExitAPI(IntPtr instance);

        //***********************************************************************//
        [DllImport("gsdll32.dll", EntryPoint = "gsapi_delete_instance")]
        private static extern void DeleteAPIInstance(IntPtr instance);

        //***********************************************************************//
        #region "CTOR"
        public Pdf2ImageConverter(string inputPath) {
            // Only the path is stored here. The file is first opened by a rendering or
            // page-scanning method.
            this.inputPath = inputPath;
            // Maps PDF object number to {offset of the line start before " obj", offset of the
            // page match}. Insertion order is the page order that GetPageSize reads through
            // pages[page-1].
            this.pages = new OrderedDictionary();
        }
        #endregion
        //***********************************************************************//

        //***********************************************************************//
        #region "Private"
        private string[] GetArgs(string inputPath, string outputPath, int firstPage, int lastPage, int xRes, int yRes, string format, SafeLevel sl) {
            // The three lists differ only in -dUseCIEColor and -dUseCropBox; every other option is
            // the same. The input path comes last, after all options. -r gets xRes and yRes, e.g.
            // 150 and 150 give "-r150x150".
            switch (sl) {
                case SafeLevel.COMPLETE_FEATURES:
                    return new string[] { "-q", "-dQUIET", "-dPARANOIDSAFER", "-dBATCH",
            "-dNOPAUSE", "-dNOPROMPT", "-dMaxBitmap=500000000", string.Format("-dFirstPage={0}",firstPage), string.Format("-dLastPage={0}",lastPage),
               "-dAlignToPixels=0", "-dGridFitTT=0", "-sDEVICE=" + format, "-dUseCIEColor", "-dUseCropBox",
            "-dTextAlphaBits=4", "-dGraphicsAlphaBits=4",
            string.Format("-r{0}x{1}", xRes, yRes), string.Format("-sOutputFile={0}",outputPath), inputPath };
                case SafeLevel.IGNORE_CIE:
                    return new string[] { "-q", "-dQUIET", "-dPARANOIDSAFER", "-dBATCH",
            "-dNOPAUSE", "-dNOPROMPT", "-dMaxBitmap=500000000",  string.Format("-dFirstPage={0}",firstPage), string.Format("-dLastPage={0}",lastPage),
               "-dAlignToPixels=0", "-dGridFitTT=0", "-sDEVICE=" + format,  "-dUseCropBox",
            "-dTextAlphaBits=4", "-dGraphicsAlphaBits=4",
            string.Format("-r{0}x{1}", xRes, yRes), string.Format("-sOutputFile={0}",outputPath), inputPath };
                case SafeLevel.IGNORE_CIE_AND_CROPBOX:
                    return new string[] { "-q", "-dQUIET", "-dPARANOIDSAFER", "-dBATCH",
            "-dNOPAUSE", "-dNOPROMPT", "-dMaxBitmap=500000000", string.Format("-dFirstPage={0}",firstPage), string.Format("-dLastPage={0}",lastPage),
               "-dAlignToPixels=0", "-dGridFitTT=0", "-sDEVICE=" + format,
            "-dTextAlphaBits=4", "-dGraphicsAlphaBits=4",
            string.Format("-r{0}x{1}", xRes, yRes), string.Format("-sOutputFile={0}",outputPath), inputPath };
            }
            // Reached only for a value outside the three named levels.
            return null;
        }
        //***********************************************************************//
        private int CallAPI(string[] args)
        {
            // Each argument becomes a null-terminated byte array, pinned so that its address stays
            // fixed while native code reads it. argPtrs collects those addresses and is pinned in
            // turn, forming the char** argv that gsapi_init_with_args expects.
            argStrHandles = new GCHandle[args.Length];
            IntPtr[] argPtrs = new IntPtr[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                argStrHandles[i] = GCHandle.Alloc(StringToAnsi(args[i]), GCHandleType.Pinned);
                argPtrs[i] = argStrHandles[i].AddrOfPinnedObject();
            }

            argPtrsHandle = GCHandle.Alloc(argPtrs, GCHandleType.Pinned);

            int exitcode;
            try{
            // Reset first so that Cleanup receives IntPtr.Zero if creating the instance throws
            // before assigning it.
            gsInstancePtr = IntPtr.Zero;
            CreateAPIInstance(out gsInstancePtr, IntPtr.Zero);

            // With -dBATCH the whole job runs inside this call, so its return value is the job's
            // exit code.
            exitcode = InitAPI(gsInstancePtr, args.Length, (IntPtr)argPtrsHandle.AddrOfPinnedObject());
            }
            catch (Exception ex2)
            {
                // Any failure to load or call the DLL is rethrown with this message. The inner
                // exception passed on is ex2's own inner exception.
                throw new Exception("Failed to load/run Ghostscript - make sure it's installed and gsdll32.dll is copied in windows/system32 folder.", ex2.InnerException);
            }
            finally
            {
                // Runs whether InitAPI returned or threw, so every call starts from a new instance
                // and leaves no pinned memory behind.
                Cleanup(argStrHandles, argPtrsHandle, gsInstancePtr);
            }

            return exitcode;
        }
        //***********************************************************************//
        // Convert string to ANSI byte array
        private static byte[] StringToAnsi(string original)
        {
            // Keeps one byte per char by dropping the high byte, and appends a zero terminator.
            // For example "-q" becomes {0x2D, 0x71, 0x00} and 'é' (U+00E9) becomes 0xE9.
            byte[] buffer = new byte[original.Length + 1];
            for (int i = 0; i < original.Length; i++)
            {
                buffer[i] = (byte)original[i];
            }
            buffer[original.Length] = 0; // null
            return buffer;
        }

        //***********************************************************************//
        private void Cleanup(GCHandle[] argStrHandles, GCHandle argPtrsHandle, IntPtr gsInstancePtr)
        {
            // Frees the pinned buffers, then exits and deletes the instance. Any exception is
            // swallowed, so a cleanup failure never replaces CallAPI's result or exception.
            try
            {
                for (UInt32 i = 0; i < argStrHandles.Length; i++)
                {

                    argStrHandles[i].Free();
                }


                argPtrsHandle.Free();

                // The instance is exited before it is deleted, the order the Ghostscript API
                // requires.
                ExitAPI(gsInstancePtr);
                DeleteAPIInstance(gsInstancePtr);
            }
            catch
            {
            }
        }
        //***********************************************************************//
        #endregion
        //***********************************************************************//

        //***********************************************************************//
        #region "Public"
        //***********************************************************************//
        public void GetImage(string outputPath, int firstPage, int lastPage, int resolution, Pdf2ImageFormat format)
        {
            // Every case overwrites this initial value. An unrecognized enum value throws before
            // Ghostscript is called.
            string imageFormat = "jpeg";
            switch (format)
            {
                case Pdf2ImageFormat.JPG:
                    imageFormat="jpeg";
                    break;
                case Pdf2ImageFormat.PNG:
                    imageFormat="png16m";
                    break;
                case Pdf2ImageFormat.PNG_GRAYSCALE:
                    imageFormat="pnggray";
                    break;
                case Pdf2ImageFormat.TIFF_GRAYSCALE:
                    imageFormat = "tiffgray";
                    break;
                case Pdf2ImageFormat.TIFF_12BIT_COLOR:
                imageFormat="tiff12nc";
                    break;
                case Pdf2ImageFormat.TIFF_24BIT_COLOR:
                    imageFormat = "tiff24nc";
                    break;
                case Pdf2ImageFormat.TIFF_G3_2D:
                    imageFormat = "tiffg32d";
                    break;
                case Pdf2ImageFormat.TIFF_G3_FAX_WITH_EOLS:
                    imageFormat = "tiffg3";
                    break;
                case Pdf2ImageFormat.TIFF_G3_FAX_WOUT_EOLS:
                    imageFormat = "tiffcrle";
                    break;
                case Pdf2ImageFormat.TIFF_G4:
                    imageFormat = "tiffg4";
                    break;
                case Pdf2ImageFormat.TIFF_LZW:
                    imageFormat = "tifflzw";
                    break;
                case Pdf2ImageFormat.TIFF_PACKBITS:
                    imageFormat = "tiffpack";
                    break;
                case Pdf2ImageFormat.BMP_8BIT_COLOR:
                    imageFormat = "bmp256";
                    break;
                case Pdf2ImageFormat.BMP_24BITCOLOR:
                    imageFormat = "bmp16m";
                    break;
                default:
                    throw new Exception("GetImage problem: image format argument not recognized or supported.");
            }
                // stage stays 1000 throughout; it only labels the error message.
                int stage = 1000;
                int exitcode;
                try
                {
                    // Codes at or below -100 are treated as fatal and retried, first without CIE
                    // color and then also without the crop box. Any other code is accepted. For
                    // example, -100 moves to the second attempt, while -15 is accepted with no
                    // retry and no exception.
                    exitcode = CallAPI(GetArgs(inputPath, outputPath, firstPage, lastPage, resolution, resolution, imageFormat, SafeLevel.COMPLETE_FEATURES));
                    if (exitcode <= -100)
                    {
                        exitcode = CallAPI(GetArgs(inputPath, outputPath, firstPage, lastPage, resolution, resolution, imageFormat, SafeLevel.IGNORE_CIE));
                        if (exitcode <= -100)
                        {
                            exitcode = CallAPI(GetArgs(inputPath, outputPath, firstPage, lastPage, resolution, resolution, imageFormat, SafeLevel.IGNORE_CIE_AND_CROPBOX));
                        }
                    }
                }
                catch (Exception ex2)
                {
                    throw new Exception("GetImage problem (STAGE=" + stage + "): " + ex2.ToString(), ex2.InnerException);
                }
                // Still fatal after the last attempt, so the code, input and output paths are
                // reported. Exceptions thrown by CallAPI were already wrapped above with
                // STAGE=1000.
                if (exitcode <= -100)
                {
                    throw (new Exception("Ghostscript fatal error processing file \"" + inputPath + "\": code=" + exitcode + ", output file=\"" + outputPath + "\""));

                }
        }

        //***********************************************************************//
        public Bitmap GetImage(int page, int resolution, Pdf2ImageFormat format)
        {
            // Renders a single page (first and last page equal) into a new temp file. The stage
            // values tell which step failed. The image encoding comes from format, not from the
            // .tmp extension, and Bitmap(Stream) detects it from the content.
            int stage = 298;
            string tempFile ="";
            try
            {
                tempFile = System.IO.Path.GetTempFileName();
                  
                stage = 299;
                GetImage(tempFile, page, page, resolution, format);
                stage = 300;
                // The page is copied into a Bitmap of its own, so the stream can be closed and the
                // temp file removed while the Bitmap is still in use.
                FileStream fs = new FileStream(tempFile,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
                stage = 301;
                Bitmap bmp;
                using (Bitmap src = new Bitmap(fs))
                    bmp = new Bitmap(src);
                stage = 302;
                fs.Close();
                stage = 303;
                // Deleted only after the stream is closed, since the open read handle would
                // otherwise block deletion.
                System.IO.File.Delete(tempFile);

                return bmp;
            }
            catch (Exception ex2)
            {
                // Wraps any failure, including the exceptions thrown by the file form of GetImage,
                // and adds the stage and both paths.
                throw new Exception("GetImage problem (STAGE=" + stage + ", input file=" + inputPath + ", temp file=" + tempFile + "): " + ex2.ToString(), ex2.InnerException);
            }
        }
        //***********************************************************************//
        public Bitmap GetImage(int page, int resolution, int width, int height, Pdf2ImageFormat format)
        {
            // Same rendering path as the previous overload, then the page is stretched onto a
            // width x height canvas without keeping its aspect ratio. For example, a 612x792 page
            // drawn at 300x300 is scaled by about 0.49 across and 0.38 down.
            int stage = 0;
            string tempFile ="";
            try{
                stage = 1; 
                tempFile = System.IO.Path.GetTempFileName();
                  
                stage = 2; 
                GetImage(tempFile, page, page, resolution, format);
                stage = 3; 
                FileStream fs = new FileStream(tempFile,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
                stage = 4; 
                Bitmap bmp;
                using (Bitmap src = new Bitmap(fs))
                    bmp = new Bitmap(src);
                stage = 5; 
                fs.Close();
                stage = 6; 
                System.IO.File.Delete(tempFile);

                stage = 7; 
                // A width or height of zero or less makes this constructor throw, which is
                // reported as stage 7.
                Bitmap outBmp = new Bitmap(width, height);
                stage = 8; 
                Graphics gr = System.Drawing.Graphics.FromImage(outBmp);
                stage = 9; 
                // Interpolation mode controls how the raster is resampled in DrawImage. Smoothing
                // mode affects vector drawing.
                gr.InterpolationMode=InterpolationMode.HighQualityBicubic;
                stage = 10; 
                gr.SmoothingMode=SmoothingMode.AntiAlias;
                stage = 11; 
                gr.DrawImage(bmp, 0, 0, width, height);
                stage = 12; 
                // The intermediate page bitmap is disposed here. outBmp belongs to the caller.
                bmp.Dispose();
                stage = 13; 
                gr.Dispose();
                stage = 14; 
                return outBmp;
            }
            catch (Exception ex2)
            {
                throw new Exception("GetImage problem (STAGE=" + stage + ", input file=" + inputPath + ", temp file=" + tempFile + "): " + ex2.ToString(), ex2.InnerException);
            }
        }
        //***********************************************************************//
        static string removeInvalidCharacters(string s){
            StringBuilder sb = new StringBuilder();
            int a;
            int i = -1;
            while((i = i + 1) < s.Length){
                a = s[i];

                if(a!=65533)
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        //***********************************************************************//
        void readPdfContent() {
            // An empty pdfText marks the text as not yet loaded, so the scan runs once per
            // converter. Offsets stored later are char indexes into this decoded text, not byte
            // offsets in the file.
            if (pdfText == "") {
                int PDFpos;
                int ImagePos = 0;
                FileStream fs = new FileStream(inputPath, FileMode.Open, FileAccess.Read);
                StreamReader ts = new StreamReader(fs);
                pdfText = ts.ReadToEnd();
                ts.Close();
                fs.Close();

                // Looks for a page tree count: "<</Count" followed by "/Type/Pages" within 15
                // chars. Offset +9 skips "<</Count" and one separator. For "<</Count
                // 3/Type/Pages", "/Type/Pages" sits at +10, so the one-char substring "3" is
                // parsed. The search repeats from the last hit until a count parses or a marker is
                // missing.
                int pageno=-1;
                do { 
                    PDFpos = pdfText.IndexOf("<</Count", ImagePos);
                    if (PDFpos > 0) {
                        ImagePos = pdfText.IndexOf("/Type/Pages",PDFpos+9);
                        if (ImagePos > 0 && ImagePos < PDFpos + 15) {
                            if(!int.TryParse(pdfText.Substring(PDFpos+9, ImagePos-PDFpos-9).Trim(), out pageno))
                                pageno=-1;
                        }
                    }
                } while(pageno==-1 && ImagePos > 0 && PDFpos > 0 );

                // Matches "/Type /Page" followed by any char other than 's', which excludes
                // "/Pages". If there are no page objects, "/Image" matches are used instead.
                Regex searchTerm = new Regex(@"/Type\s*/Page[^s]");
                MatchCollection matches = searchTerm.Matches(pdfText);
                if (matches.Count == 0) {
                    searchTerm = new Regex(@"/Image");
                    matches = searchTerm.Matches(pdfText);
                }
                // Stops once as many entries as the parsed page count have been collected. With no
                // count (-1), every match is used.
                for (int i = 0; i < matches.Count && (pageno==-1 || pages.Count < pageno); i++) {
                    PDFpos = matches[i].Index;
                    // Backs up to the nearest " obj" before the match, then to the line break
                    // before it (or the start of the text if there is none), and reads up to the
                    // next space. For "\n12 0 obj", that gives key 12. Object numbers already
                    // present are skipped.
                    ImagePos = pdfText.LastIndexOf(" obj", PDFpos);
                    if (ImagePos >= 0) {
                        ImagePos = pdfText.LastIndexOfAny(new char[] { '\r', '\n' }, ImagePos);
                        int space = pdfText.IndexOf(' ', ImagePos + 1);
                        if (space >= 0) {
                            string s = pdfText.Substring(ImagePos + 1, space - ImagePos - 1);
                            s=removeInvalidCharacters(s);
                            int key;
                            if (int.TryParse(s.Trim(), out key) && (!pages.Contains(key))) {
                                pages.Add(key, new int[] { ImagePos, PDFpos });
                            }
                        }
                    }
                }
            }
        }
        //***********************************************************************//
        public int GetPageCount() {
            // Prefers the count from Ghostscript. Only when that is negative, such as -1000, does
            // it fall back to the number of page objects found in the text. If both fail, the
            // negative value is returned. readPdfContent always runs, so pdfText is loaded as a
            // side effect.
            int pageNo = GetPageCount2();
            readPdfContent();
            if (pageNo < 0 && pages.Count > 0)
                return pages.Count;
            return pageNo;
        }
        //***********************************************************************//
        int GetPageCount2() {

            // Runs the bbox device with standard output sent to a temp file. The page count is the
            // number of "Page " occurrences in that output, and the CallAPI exit code is
            // discarded. If the file cannot be read, -1000 is returned.
            string tempFile = System.IO.Path.GetTempFileName();
            string[] args= new string[]{  "-q", "-dPARANOIDSAFER", "-dBATCH",
           "-dNOPAUSE", "-dNOPROMPT",  "-dNODISPLAY", "-sDEVICE=bbox", string.Format(@"-sstdout={0}",tempFile), inputPath };
            int exitcode = CallAPI(args);
            try
            {
                FileStream fs = new FileStream(tempFile, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                string content = sr.ReadToEnd();
                sr.Close();
                fs.Close();
                try { System.IO.File.Delete(tempFile); }
                catch { }
                Regex step1 = new Regex("Page ");
                MatchCollection matches = step1.Matches(content);
                exitcode = matches.Count;
                return exitcode;
            }
            catch { }
            return -1000;
        }

        //***********************************************************************//
        public void GetPageSize(int page, out int width, out int height)
        {
            // page is 1-based in pages order. The width and height stay 0 unless a size is found.
            // /CropBox is preferred over /MediaBox, searched forward from the object's line start.
            // +8 and +9 skip the key names.
            width = height = 0;
            readPdfContent();
            if (pages.Count >= page && page>0)
            {
                int[] arr = (int[])pages[page-1];
                int PDFPos = arr[0];
                int ImagePos = arr[1];
                int ImagePos2 = ImagePos;
                ImagePos = pdfText.IndexOf("/CropBox", PDFPos);
                if (ImagePos < 0)
                {
                    ImagePos = pdfText.IndexOf("/MediaBox", PDFPos);
                    if (ImagePos > 0)
                        ImagePos += 9;
                }
                else
                    ImagePos += 8;
                // With no box at all, the size comes from /Width and /Height entries, as found in
                // image objects. The offsets +6 and +7 land on the space after each key, which
                // readNextNumberFromString trims away.
                if (ImagePos < 0)
                {
                    ImagePos = pdfText.IndexOf("/Width ", PDFPos);
                    if (ImagePos > 0)
                    {
                        width = readNextNumberFromString(pdfText, ImagePos + 6);
                    }
                    ImagePos = pdfText.IndexOf("/Height ", PDFPos);
                    if (ImagePos > 0)
                    {
                        height = readNextNumberFromString(pdfText, ImagePos + 7);
                        return;
                    }
                }
                if (ImagePos > 0)
                {
                    // A value that does not start with '[' is read as an indirect reference. For
                    // "15 0 R", the text before " R" is "15 0", and the array is then read from
                    // the "15 0 obj" definition.
                    if (!pdfText.Substring(ImagePos, 10).TrimStart().StartsWith("["))
                    {
                        int space = pdfText.IndexOf(" R", ImagePos);
                        if (space > ImagePos)
                        {
                            string refer = pdfText.Substring(ImagePos, space - ImagePos).Trim();
                            //Find position
                            ImagePos = pdfText.IndexOf(refer+" obj");
                        }
                    }
                    // Line breaks are removed and the array is split on spaces. For "[0 0 612
                    // 792]", width is 612-0 = 612 and height is 792-0 = 792.
                    ImagePos = pdfText.IndexOf("[", ImagePos);
                    int PDFPos2 = pdfText.IndexOf("]", ImagePos);
                    if (PDFPos2 > ImagePos)
                    {
                        string[] vals = pdfText.Substring(ImagePos + 1, PDFPos2 - ImagePos - 1).Trim().Replace("\r", "").Replace("\n", "").Split(' ');
                        width = toInt(vals[2]) - toInt(vals[0]);
                        height = toInt(vals[3]) - toInt(vals[1]);
                        // Only the text from the object's line start up to its page-type match is
                        // searched for "Rotate". /Rotate 90 swaps width and height, while /Rotate
                        // 0 leaves them. len is clamped so that the substring stays inside
                        // pagecontent.
                        string pagecontent =pdfText.Substring(PDFPos,ImagePos2-PDFPos);
                        ImagePos = pagecontent.IndexOf("Rotate");
                        if (ImagePos >= 0)
                        {
                            int len = 10;
                             if(ImagePos + 7 + len>pagecontent.Length)
                                len=pagecontent.Length - ImagePos- 7;
                            if (pagecontent.Substring(ImagePos+7, len).TrimStart()[0] != '0'
                              )
                            {
                                    int half=height;
                                    height=width;
                                    width=half;
                            }
                        }
                    }
                }
                else
                    GetPageSize(page - 1, out width, out height);
            }

        }

        /// <summary>
        /// Truncates at the last dot, e.g. "595.28" gives 595. Convert.ToInt32 throws
        /// FormatException on text that is not an integer.
        /// </summary>
        int toInt(string s)
        {
            int pos = s.LastIndexOf(".");
            if (pos >= 0)
                return Convert.ToInt32(s.Substring(0,pos));
            else
                return Convert.ToInt32(s);
        }

        /// <summary>
        /// Takes 20 chars from pos, trims them and keeps the leading digits, e.g. " 640/Height"
        /// gives 640. It returns 0 when no digits lead. Substring throws if fewer than 20 chars
        /// remain after pos.
        /// </summary>
        int readNextNumberFromString(string s, int pos) { 
            StringBuilder number=new StringBuilder() ;
            string text = s.Substring(pos, 20).Trim();
    
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] >= '0' && text[i] <= '9')
                    number.Append(text[i]);

                else
                    break;
            }
            int ret;
            if(int.TryParse(number.ToString(), out ret))
                return ret;
            return 0;
        }
        
        //***********************************************************************//
        #endregion
        //***********************************************************************//
        #region "private vars"
        string inputPath = "";
        /// <summary>
        /// Stays empty until readPdfContent loads the file; an empty value means not loaded.
        /// </summary>
        string pdfText = "";
        OrderedDictionary pages = null;
        #endregion
        //***********************************************************************//
    }
}
