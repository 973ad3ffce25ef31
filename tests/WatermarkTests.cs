using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Brivanex.Graphics;
using Xunit;

public class WatermarkTests
{
    static string MakePhoto(int width, int height)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        using (Bitmap photo = new Bitmap(width, height))
        using (Graphics g = Graphics.FromImage(photo))
        {
            // A flat grey of 128 means any drawn pixel moves its red channel away from 128.
            g.Clear(Color.FromArgb(128, 128, 128));
            photo.Save(path, ImageFormat.Png);
        }
        return path;
    }

    // The largest change from the plain grey photo inside the rectangle.
    static int Change(Bitmap image, Rectangle area)
    {
        int most = 0;
        for (int y = area.Top; y < area.Bottom; y++)
            for (int x = area.Left; x < area.Right; x++)
                most = Math.Max(most, Math.Abs(image.GetPixel(x, y).R - 128));
        return most;
    }

    [Fact]
    public void DrawsTheTextInThreeRowsMirroredAndSavesAJpegOfThePhotosSize()
    {
        Watermark watermark = new Watermark(MakePhoto(400, 300));
        watermark.OutputJPG = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        watermark.Bold = true;
        watermark.GenerateWatermark("AB", 20);

        using (Bitmap saved = new Bitmap(watermark.OutputJPG))
        {
            Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
            Assert.Equal(new Size(400, 300), saved.Size);
            // The thresholds (above 15, below 8) leave room for JPEG compression noise.
            Assert.True(Change(saved, new Rectangle(20, 20, 30, 25)) > 15, "top left");
            Assert.True(Change(saved, new Rectangle(20, 135, 30, 30)) > 15, "middle left");
            Assert.True(Change(saved, new Rectangle(20, 245, 30, 30)) > 15, "bottom left");
            Assert.True(Change(saved, new Rectangle(350, 20, 30, 25)) > 15, "top right");
            Assert.True(Change(saved, new Rectangle(150, 80, 100, 40)) < 8, "between the rows");
        }
    }

    [Fact]
    public void RefusesAFileThatDoesNotExist()
    {
        Exception e = Assert.Throws<Exception>(() => new Watermark("/no/such/photo.png"));
        // The wording matches the library's own message.
        Assert.Contains("does not exists", e.Message);
    }

    [Fact]
    public void RefusesTextTallerThanThePhoto()
    {
        // The photo is only 10 pixels high against a text size of 30.
        Watermark watermark = new Watermark(MakePhoto(400, 10));
        watermark.OutputJPG = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        Exception e = Assert.Throws<Exception>(() => watermark.GenerateWatermark("A", 30));
        Assert.Equal("Watermark is bigger than the image", e.Message);
    }
}
