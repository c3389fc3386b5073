/*
 * Turns a module logo DLL path into a 256 by 256 BitmapSource for tool tips. GetBitmap first asks
 * BitmapExtractor for the resource named LOGO005, then for its general search order. If no bitmap
 * comes back, it looks in the first MultiIcon group for a 256 by 256 image, then for a 115 by 33
 * one. A value that isn't a string, a missing file, or no matching image all give null.
 */
#region Using directives
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Interop;
using Privevex;
using System.Linq;
using Privevex.Noah.BusinessAPI;
using System.Drawing.IconLib;
using System.IO;
using System.Runtime.InteropServices;
using log4net;
using StaticLog = log4net.l;
#endregion

namespace BusinessSystemExternalControlsLibrary.Converters
{
  public class ModuleToolTipImageConverter : IValueConverter
  {
    #region IValueConverter interface implementation
    /// <summary>
    /// Reused across calls; each fallback loads the file into it again.
    /// </summary>
    private MultiIcon mMultiIcon = new MultiIcon();

    /// <summary>
    /// Frees the GDI bitmap handle created by GetHbitmap.
    /// </summary>
    [DllImport("gdi32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool DeleteObject(IntPtr hObject);
    ///<summary>
    ///Convert specified value, using a supplied parameter.
    ///Supported typeof(value):
    ///  - String
    ///</summary>
    public object Convert(object value, Type targetType, object parameter,
                           System.Globalization.CultureInfo culture)
    {
      if (value != null)
      {
        try
        {
          // This fixed 256 by 256 size makes GetBitmap look for the LOGO005 resource.
          int height = 256;
          int width = 256;
          string LogoDllPath = null;
          if (value is string)
          {
            LogoDllPath = value.ToString();
          }
          // A value that isn't a string leaves the path null. File.Exists returns false for null,
          // so null is returned.
          return GetBitmap(LogoDllPath, width, height);
        }
        catch (Exception ex)
        {
          StaticLog.log.Error("BusinessSystemExternalControlsLibrary.Converters.ModuleImageConverter.Convert() " + ex);
        }
      }
      return null;
    }

    private object GetBitmap(string logodDllPath, int width, int height)
    {
      // A missing file returns here before either loading method runs.
      if (!File.Exists(logodDllPath))
        return null;

      try
      {
        System.Drawing.Bitmap bmp;
        string[] sortOrder = new string[1];
        if (height == 256 && height == 256)
        {
          sortOrder[0] = "LOGO005";
        }
        else
        {
          sortOrder = ExtractBitmap.BitmapExtractor.GetBitmapSearchOrder();
        }
        bmp = ExtractBitmap.BitmapExtractor.GetBitmap(logodDllPath, sortOrder);
        // When the named resource yields no bitmap, the extractor's own search order is used for
        // the next call.
        if (bmp == null)
        {
          //failed,so search by order
          sortOrder = ExtractBitmap.BitmapExtractor.GetBitmapSearchOrder();
        }
        bmp = ExtractBitmap.BitmapExtractor.GetBitmap(logodDllPath, sortOrder);
        if (bmp != null)
        {
          //succeed
          IntPtr hBitmap = bmp.GetHbitmap();
          // The handle is deleted and the managed bitmap disposed once the BitmapSource is built,
          // including when building it throws.
          try
          {
            return Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                                         IntPtr.Zero,
                                                         Int32Rect.Empty,
                                                         System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
          }
          finally
          {
            DeleteObject(hBitmap);
            bmp.Dispose();
          }
        }
      }
      catch (Exception ex)
      {
        if (StaticLog.log.IsDebugEnabled)
        {
          StaticLog.log.DebugFormat("ModuleImageConverter.ModuleToolTipImageConverter: Error BitmapExtractor {0}", ex);
        }
      }

      //Unsuccessful use other method.
      try
      {
        // Reached when extraction throws or yields no bitmap.
        mMultiIcon.Load(logodDllPath);
        if (mMultiIcon.Count == 0)
          return null;

        // Searches only the first icon group: an exact 256 by 256 image first, then a 115 by 33
        // one, and null if neither is found.
        var image = mMultiIcon[0].Where(x => x.Icon.Size.Width == width && x.Icon.Height == height).FirstOrDefault();
        if (image == null)
        {
          image = mMultiIcon[0].Where(x => x.Icon.Size.Width == 115 && x.Icon.Height == 33).FirstOrDefault();
        }
        if (image == null)
        {
          return null;
        }

        System.Drawing.Bitmap bmp = image.Icon.ToBitmap();
        if (bmp != null)
        {
          IntPtr hBitmap = bmp.GetHbitmap();
          try
          {
            return Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                                         IntPtr.Zero,
                                                         Int32Rect.Empty,
                                                         System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
          }
          finally
          {
            DeleteObject(hBitmap);
          }
        }
      }
      catch (Exception ex)
      {
        if (StaticLog.log.IsDebugEnabled)
        {
          StaticLog.log.DebugFormat("ModuleImageConverter.ModuleToolTipImageConverter: Error BitmapExtractor {0}", ex);
        }
      }
      return null;
    }
    ///<summary>
    ///</summary>
    public object ConvertBack(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
    {
      // One-way only; converting back throws.
      throw new NotImplementedException();
    }
    #endregion
  }
}
