using System;
using Brivanex.Graphics;

/// <summary>
/// Draws a text watermark on a photo and saves it as a JPEG.
/// </summary>
class WatermarkExample
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.WriteLine("usage: WatermarkExample INPUT OUTPUT.jpg TEXT FONTSIZE [bold] [italic]");
            return 1;
        }
        Watermark watermark = new Watermark(args[0]);
        watermark.OutputJPG = args[1];
        watermark.Bold = Array.IndexOf(args, "bold", 4) >= 0;
        watermark.Italic = Array.IndexOf(args, "italic", 4) >= 0;
        watermark.GenerateWatermark(args[2], int.Parse(args[3]));
        Console.WriteLine("Saved " + watermark.OutputJPG);
        return 0;
    }
}
