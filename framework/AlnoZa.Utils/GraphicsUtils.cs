/*
 * Builds a fixed-size thumbnail: near-black rows are trimmed from the top and bottom of a Bitmap
 * copy, and the rest is cropped around its center to the target aspect ratio and scaled with
 * bicubic interpolation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlnoZa.Utils
{
    public static class GraphicsUtils
    {
        /// <summary>A video's preview picture as a width x height thumbnail: the black bars YouTube adds above and below a
        /// wide picture are cut off, and the rest is cropped to the thumbnail's proportions from the middle.</summary>
        public static Image AdjustYouTubeThumbnail(Image image, int width, int height)
        {
            Bitmap source = new Bitmap(image);
            int top = 0;
            int bottom = source.Height - 1;
            while (top < bottom && IsBlackRow(source, top))
                top++;
            // The two scans stop when they meet, so an all-black picture still leaves one row to
            // draw from.
            while (bottom > top && IsBlackRow(source, bottom))
                bottom--;
            Rectangle content = new Rectangle(0, top, source.Width, bottom - top + 1);
            float aspect = (float)width / height;
            // For example, 480x360 with 45 black rows at each edge leaves 480x270; for 120x90
            // (aspect 1.33) that is too wide, so w = 360 and x = 60.
            if ((float)content.Width / content.Height > aspect)
            {
                int w = (int)(content.Height * aspect);
                content = new Rectangle((content.Width - w) / 2, content.Top, w, content.Height);
            }
            else
            {
                int h = (int)(content.Width / aspect);
                content = new Rectangle(0, content.Top + (content.Height - h) / 2, content.Width, h);
            }
            Bitmap thumbnail = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, new Rectangle(0, 0, width, height), content, GraphicsUnit.Pixel);
            }
            // Only the copy is disposed; the caller keeps its own image and owns the returned
            // thumbnail.
            source.Dispose();
            return thumbnail;
        }

        private static bool IsBlackRow(Bitmap bitmap, int y)
        {
            // Samples about 16 points across the row; any channel above 24 means picture, not bar.
            for (int x = 0; x < bitmap.Width; x += Math.Max(1, bitmap.Width / 16))
            {
                Color c = bitmap.GetPixel(x, y);
                if (c.R > 24 || c.G > 24 || c.B > 24)
                    return false;
            }
            return true;
        }
    }
}
