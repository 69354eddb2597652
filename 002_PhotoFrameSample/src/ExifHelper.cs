/*
 * Supplies EXIF-based orientation for pictures: GetExifOrientation reads the TIFF IFD orientation
 * value through TagLib, and ExifRotateResize loads a bitmap, optionally decoded at 64 by 64
 * pixels, then wraps it in a TransformedBitmap turned by the angle that value implies. Both the
 * loaded bitmap and the transformed result are frozen.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Diagnostics;

using TagLib.Image;

namespace PhotoFrameSample
{
    public class ExifHelper
    {
        // reads the EXIF orientation tag of a picture
        public static int GetExifOrientation(string file)
        {
            try
            {
                // Any failure ends in the catch and gives 0. That includes a file with no TIFF IFD
                // tag, where the cast yields null and reading Orientation throws.
                TagLib.File f = TagLib.File.Create(file);
                TagLib.IFD.IFDTag picTag = f.GetTag(TagLib.TagTypes.TiffIFD) as TagLib.IFD.IFDTag;
                int orient = (int)picTag.Orientation;


                return orient;
            }
            catch
            {
                // no EXIF data
                return 0;
            }
        }
        
        // decode pixels for thumbnails
        public static TransformedBitmap ExifRotateResize(string file, bool decodePixels = true)
        {
            BitmapImage sourceBitmap = new BitmapImage();
            sourceBitmap.BeginInit();
            sourceBitmap.UriSource = new Uri(file, UriKind.Absolute);
            sourceBitmap.CacheOption = BitmapCacheOption.OnLoad;

            // Decoding at 64 pixels keeps thumbnails small; with false the full-size image is
            // decoded.
            if (decodePixels == true)
            {
                sourceBitmap.DecodePixelWidth = 64;
                sourceBitmap.DecodePixelHeight = 64;
            }

            sourceBitmap.EndInit();
            sourceBitmap.Freeze();


            int rotate = 0;
            int orient = GetExifOrientation(file);

            Debug.Print("ORIENTATION " + orient.ToString() + " \n");

            // EXIF values 6, 3 and 8 become clockwise turns of 90, 180 and 270 degrees; 1, the
            // mirrored values and 0 are left unrotated.
            switch (orient)
            {
                case 8:
                    rotate = 270;
                    break;
                case 3:
                    rotate = 180;
                    break;
                case 6:
                    rotate = 90;
                    break;
                default:
                    rotate = 0;
                    break;
            }

            TransformedBitmap tb = new TransformedBitmap();
            tb.BeginInit();
            tb.Source = sourceBitmap;
            RotateTransform transform = new RotateTransform(rotate);
            tb.Transform = transform;
            tb.EndInit();
            tb.Freeze();
            return tb;
        }

      
    }
}
