/*
 * Turns raw image bytes into a WPF BitmapImage for binding and, going back, re-encodes the bound
 * image as JPEG bytes, so a round trip yields JPEG data whatever format came in.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;

namespace Desktop2.ViewModels
{
    public class BinaryToArrayImageConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// A null value gives null; any other value must be a byte array, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value != null)
            {
                MemoryStream ms = new MemoryStream((byte[])value);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = ms;
                image.EndInit();
                return image;
            }
            else
                return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MemoryStream ms = new MemoryStream();

            JpegBitmapEncoder jpegBitmapEncoder = new JpegBitmapEncoder();
            jpegBitmapEncoder.Frames.Add(BitmapFrame.Create((BitmapImage)value));
            jpegBitmapEncoder.Save(ms);

            // ToArray copies the whole stream whatever its current position.
            return ms.ToArray();
        }

        #endregion
    }
}
