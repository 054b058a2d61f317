/*
 * Prints the page count and first page's size of the PDF named by the first argument. It then
 * saves each page as pageN.png, counting from 1, in the folder given second or else the current
 * folder, printing each path.
 */
using System;
using System.IO;
using Pdf2Image;

// Usage: mono Pdf2ImageExample.exe FILE.pdf [OUTPUT_FOLDER]
class Program
{
    static void Main(string[] args)
    {
        string dir = args.Length > 1 ? args[1] : ".";
        Pdf2ImageConverter pdf = new Pdf2ImageConverter(args[0]);
        int count = pdf.GetPageCount();
        Console.WriteLine(count);
        pdf.GetPageSize(1, out int width, out int height);
        Console.WriteLine(width + " x " + height);
        for (int page = 1; page <= count; page++)
        {
            string file = Path.Combine(dir, "page" + page + ".png");
            pdf.GetImage(file, page, page, 72, Pdf2ImageFormat.PNG);
            Console.WriteLine(file);
        }
    }
}
