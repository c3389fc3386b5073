/*
 * Turns a module logo DLL path, a single action, or a list of actions into something a WPF image
 * binding can show. A path is loaded through GetBitmap. GetBitmap first asks BitmapExtractor for a
 * named bitmap resource, then falls back to reading icons with MultiIcon at the requested size,
 * and returns a BitmapSource. A single action, or a list holding exactly one, is matched to its
 * action category and mapped to a pack URI string for a built-in icon, either by a fixed
 * category-code switch or by GetActionIcon's icon-name switch. A list of several actions shows the
 * first action's module logo at 16 by 16.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Privevex;
using System.Linq;
using Privevex.Noah.BusinessAPI;
using System.Drawing.IconLib;
using System.IO;
using log4net;
using StaticLog = log4net.l;

#endregion

namespace BusinessSystemExternalControlsLibrary.Converters
{
  /// <summary>
  /// Holds one MultiIcon instance per converter object, so every Convert call on the same instance
  /// works with that same icon object.
  /// </summary>
  public class ModuleImageConverter : IValueConverter
  {
    #region IValueConverter interface implementation
    ///<summary>
    ///Convert specified value, using a supplied parameter.
    ///Supported typeof(value):
    ///  - String
    ///  - Privevex.Noah.BusinessAPI.Action
    ///</summary>
    public object Convert(object value, Type targetType, object parameter, 
                            System.Globalization.CultureInfo culture)
    {
      // A null value yields null without any logging.
      if (value != null)
      {
        try
        {
          // The default target size is 115 wide by 33 high. GetBitmap picks its resource name and
          // its icon match from these exact numbers, so changing them changes which image is
          // chosen.
          int height = 33;
          int width = 115;
          string LogoDllPath = null;
          if (value is string)
          {
            LogoDllPath = value.ToString();
            // With the parameter "LatestAudiogram" the path is drawn at 16 by 16 instead; any
            // other string parameter keeps 115 by 33.
            if (parameter != null && (((string)parameter == "LatestAudiogram")))
            {
              height = width = 16;
            }
          }
          else if (value is Privevex.Noah.BusinessAPI.Action)
          {
            // Action values need the business API passed in through the parameter; without a
            // parameter nothing is shown.
            if (parameter == null)
              return null;
            // The parameter is expected to be a ConvParamBindWrapper whose Value is the business
            // API. Anything else makes this line or the query below throw, and the catch at the
            // end logs the exception and returns null.
            Privevex.Noah.BusinessAPI.BusinessAPI businessApi = (parameter as Implementation.ConvParamBindWrapper).Value as Privevex.Noah.BusinessAPI.BusinessAPI;
            Privevex.Noah.BusinessAPI.Action action = (Privevex.Noah.BusinessAPI.Action)value;
            // Collects the categories whose code equals the action's data type code; only the
            // first match is used.
            List<Privevex.Noah.BusinessAPI.ActionCategory> actionCat = (from c in businessApi.ActionCategories where c.Code == action.DataType.Code select c).ToList<ActionCategory>();
            // An action with no matching category gets the generic action icon URI.
            if (actionCat.Count == 0)
              return GetGenericLogo();
            if (actionCat[0] != null)
            {
              // Codes 264 to 268 and 303 map to fixed icons. Every other code goes through
              // GetActionIcon, which returns null when it knows no icon for the category.
              switch (actionCat[0].Code)
              {
                case 265:
                  LogoDllPath = GetCochlearSelectionRLogo();
                  break;
                case 264:
                  LogoDllPath = GetCochlearSelectionLLogo();
                  break;
                case 266:
                  LogoDllPath = GetCochlearProgramLLogo();
                  break;
                case 267:
                  LogoDllPath = GetCochlearProgramRLogo();
                  break;
                case 268:
                  LogoDllPath = GetReportNoteLogo();
                  break;
                case 303:
                  LogoDllPath = GetNotificationLogo();
                  break;
                default:
                  LogoDllPath = GetActionIcon(actionCat[0]);
                  break;
              }              
            }
            // This branch returns the chosen pack URI string itself, not a bitmap, and the string
            // may be null.
            return LogoDllPath;
          }
          else if (value is List<Privevex.Noah.BusinessAPI.Action>)
          {
            // The same parameter rule applies as in the single-action branch.
            if (parameter == null)
              return null;
            Privevex.Noah.BusinessAPI.BusinessAPI businessApi = (parameter as Implementation.ConvParamBindWrapper).Value as Privevex.Noah.BusinessAPI.BusinessAPI;
            List<Privevex.Noah.BusinessAPI.Action> actions = value as List<Privevex.Noah.BusinessAPI.Action>;
            // Exactly one action is handled like a single Action value, with the extra attachment
            // case for code 260.
            if (actions.Count == 1)
            {
              Privevex.Noah.BusinessAPI.Action action = actions[0];
              List<Privevex.Noah.BusinessAPI.ActionCategory> actionCat = (from c in businessApi.ActionCategories where c.Code == action.DataType.Code select c).ToList<ActionCategory>();
              if (actionCat.Count == 0)
                return GetGenericLogo();
              Privevex.Noah.BusinessAPI.ActionCategory typeInfo = actionCat[0];
              // The attachment image for code 260 is returned here, because 260 has no case of its
              // own in the switch.
              if (typeInfo != null && typeInfo.Code == 260)
              {
                LogoDllPath = GetAttachmentLogo();
                return LogoDllPath;
              }
              // Uses the same code-to-icon mapping as the single Action branch.
              switch (typeInfo.Code)
              {
                case 265:
                  LogoDllPath = GetCochlearSelectionRLogo();
                  break;
                case 264:
                  LogoDllPath = GetCochlearSelectionLLogo();
                  break;
                case 266:
                  LogoDllPath = GetCochlearProgramLLogo();
                  break;
                case 267:
                  LogoDllPath = GetCochlearProgramRLogo();
                  break;
                case 268:
                  LogoDllPath = GetReportNoteLogo();
                  break;
                case 303:
                  LogoDllPath = GetNotificationLogo();
                  break;
                default:
                  LogoDllPath = GetActionIcon(typeInfo);
                  break;
              }
              // Returns the pack URI string, not a bitmap.
              return LogoDllPath;
            }
            else
            if (actions.Count > 1)
            {
              // With several actions only the first one decides the logo. If it has no module, the
              // generic action icon URI is returned.
              Privevex.Noah.BusinessAPI.Action action = actions[0];
              if (action.Module == null)
                return GetGenericLogo();
              // The module's logo DLL is drawn at 16 by 16, so GetBitmap asks for the small logo
              // resource first.
              LogoDllPath = action.Module.LogoDLLPath;
              height = width = 16;
            }
          }
          // Reached by a string value, by a list of several actions, and by an empty list or any
          // other value type, which both leave the path null. File.Exists returns false for null,
          // so those last cases yield null.
          return GetBitmap(LogoDllPath, width, height);
        }
        catch (Exception ex)
        {
          // Any exception in the branches above is logged at error level, and the method then
          // returns null.
          StaticLog.log.Error("BusinessSystemExternalControlsLibrary.Converters.ModuleImageConverter.Convert() " + ex);
        }
      }
      return null;
    }
    ///<summary>
    ///</summary>
    private string GetAttachmentLogo()
    {
      // Each Get...Logo helper returns a fixed pack URI to a PNG under Icons in this library's
      // assembly. The image is loaded by whatever consumes the string, not here.
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_attached-file-indicator.png";
    }

    private string GetGenericLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_generic_action_icon.png";
    }

    /// <summary>
    /// Also returned by GetBitmap for a 16 by 16 request when the DLL holds no icon groups, and by
    /// GetActionIcon for the name Audiogram.
    /// </summary>
    private string GetGenericAudiogramLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_audiogram.png";
    }

    private string GetNotificationLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/noah_notification_darkblue.png";
    }

    private string GetCochlearProgramLLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_cochlear-program-l.png";
    }

    private string GetCochlearSelectionLLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_cochlear-selection-l.png";
    }

    private string GetCochlearProgramRLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_cochlear-program-r.png";
    }

    private string GetCochlearSelectionRLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_cochlear-selection-r.png";
    }

    private string GetReportNoteLogo()
    {
      return "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_report_note.png";
    }

    /// <summary>
    /// Returns a BitmapSource at the requested size, the audiogram pack URI string in one fallback
    /// case, or null, hence the object return type. It tries two sources in order: BitmapExtractor
    /// resources by name, then the icon groups read by MultiIcon.
    /// </summary>
    private object GetBitmap(string logodDllPath, int width, int height)
    {
      try
      {
        // A missing file, or a null path, returns null here before anything is loaded.
        if (!File.Exists(logodDllPath))
          return null;
        try
        {
          System.Drawing.Bitmap bmp;
          // Builds a one-element order naming a single resource: LOGO003 for 16 by 16 and LOGO004
          // for 115 by 33. For any other size the element stays null.
          string[] sortOrder = new string[1];
          if (width == 16 && height == 16)
          {
            sortOrder[0] = "LOGO003";
          }
          if (width == 115 && height == 33)
          {
            sortOrder[0] = "LOGO004";
          }
          bmp = ExtractBitmap.BitmapExtractor.GetBitmap(logodDllPath, sortOrder);
          // If the named resource yields no bitmap, the extractor is called again with its own
          // search order.
          if (bmp == null)
          {
            //failed,so search by order
            sortOrder = ExtractBitmap.BitmapExtractor.GetBitmapSearchOrder();
            bmp = ExtractBitmap.BitmapExtractor.GetBitmap(logodDllPath, sortOrder);
          }
          if (bmp != null)
          {
            //succeed
            IntPtr hBitmap = bmp.GetHbitmap();
            // GetHbitmap creates a GDI bitmap that the caller owns. The finally block frees that
            // handle with DeleteObject and disposes the managed bitmap once the BitmapSource is
            // built, even if building it throws.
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
          // Extractor errors are only logged, at debug level. The method then goes on to the
          // MultiIcon fallback, as it also does when both extractor attempts return null.
          if (StaticLog.log.IsDebugEnabled)
          {
            StaticLog.log.DebugFormat("ModuleImageConverter.GetBitmap: Error BitmapExtractor {0}", ex);
          }
        }
        // The MultiIcon field is loaded again from this file on every call that reaches this
        // point.
        mMultiIcon.Load(logodDllPath);
        // With no icon groups, a 16 by 16 request returns the audiogram pack URI string instead of
        // a BitmapSource; every other size returns null.
        if (mMultiIcon.Count == 0)
        {
          //must be audiogram
          if (width == 16 && height == 16)
            return GetGenericAudiogramLogo();
          else
            return null;
        }
        // Only the first icon group is searched, for an image whose width and height both match
        // exactly, e.g. 115 and 33. The first match wins, and no match leads to null at the end.
        foreach (IconImage i in mMultiIcon[0])
        {
          if (i.Size.Width == width)
          {
            if (i.Size.Height == height)
            {
              System.Drawing.Bitmap bmp = i.Icon.ToBitmap();
              if (bmp != null)
              {
                IntPtr hBitmap = bmp.GetHbitmap();
                // The handle is released the same way as in the extractor path.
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
          }
        }
      }
      catch (Exception ex)
      {
        // Errors from File.Exists, MultiIcon or the conversion are logged at debug level only, and
        // null is returned.
        if (StaticLog.log.IsDebugEnabled)
        {
          StaticLog.log.DebugFormat("ModuleImageConverter.GetBitmap: Error MultiIcon {0}", ex);
        }
      }
      return null;
    }

    /// <summary>
    /// Maps a category's IconPath name to a pack URI, choosing the left or right variant by Ear. It
    /// returns null when the path is blank or the name is unknown.
    /// </summary>
    private string GetActionIcon(Privevex.Noah.Common.ActionCategory category)
    {
      string iconFile = null;
      // A blank IconPath is logged at debug level with an empty retval and yields null.
      if (string.IsNullOrWhiteSpace(category.IconPath))
      {
        if (StaticLog.log.IsDebugEnabled)
        {
          StaticLog.log.DebugFormat("Action Icon not found : category.Code={0}, category.Name={1}, category.Ear={2}, category.IconPath={3}, retval={4}",
            category.Code, category.Name, category.Ear, category.IconPath, "");
        }
        return null;
      }
      // The name is the text before the first dot, e.g. "Fitting.ico" gives "Fitting". A path with
      // no dot, or with a dot at position 0, is used whole.
      int pos = category.IconPath.IndexOf('.');
      string iconCode = category.IconPath;
      if (pos > 0)
        iconCode = category.IconPath.Substring(0, pos);
      // Ear 0 selects the left image and 1 the right. For names with left and right variants, any
      // other ear value leaves iconFile null.
      short ear = (short)category.Ear;
      // Names are matched case-sensitively, so "audiogram" does not match the "Audiogram" case.
      switch (iconCode)
      {
        case "Audiogram":
          iconFile = GetGenericAudiogramLogo();
          break;
        case "Scan":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_earmold-scanner.png";
          break;
        case "HISelection":
          if(ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_hearing-instrument-selection-l.png";
          else
          if(ear == 1)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_hearing-instrument-selection-r.png";
          break;
        case "info":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_hearing-instrument-information.png";
          break;
        case "otherfit":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_other-fitting-data-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_other-fitting-data-r.png";
          break;
        case "ERA":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_era-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_era-r.png";
          break;
        case "Fitting":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_fitting-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_fitting-r.png";
          break;
        case "HIT":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_hit-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_hit-r.png";
          break;
        case "Impedance":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_impedance-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_impedance-r.png";
          break;
        case "LS":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_loudness-scaling-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_loudness-scaling-r.png";
          break;
        case "mostcomf":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_most-comfortable-range-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_most-comfortable-range-r.png";
          break;
        case "NYS":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_nys-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_nys-r.png";
          break;
        case "REM":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_rem-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_rem-r.png";
          break;
        case "RCSelection":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_remote-control.png";
          break;
        case "VideoOTO":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_video-otoscopy-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_video-otoscopy-r.png";
          break;
        case "otherinf":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_other-information.png";
          break;
        case "orderfor":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_order-form.png";
          break;
        // These two names share the audiogram PNG, the same file GetGenericAudiogramLogo returns.
        case "oaeprofi":
        case "oaescree":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_audiogram.png";
          break;
        case "question":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_questionnaire.png";
          break;
        case "Journal":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_journal.png";
          break;
        // These four names share one image.
        case "SOE":
        case "TEOE":
        case "DPOE":
        case "dpio":
          iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_oae.png";
          break;
        case "othermea":
          if (ear == 0)
            iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_other-measurement-l.png";
          else
            if (ear == 1)
              iconFile = "pack://application:,,,/BusinessSystemExternalControlsLibrary, Version=2.0.0.0, Culture=neutral, PublicKeyToken=53d06f3c4ff49355;Component/Icons/Noah_other-measurement-r.png";
          break;
      }
      // An unknown name, or an ear value other than 0 or 1 for a sided name, reaches here with a
      // null iconFile. It is logged when debug logging is on and returned as null.
      if (string.IsNullOrWhiteSpace(iconFile) && StaticLog.log.IsDebugEnabled)
      { 
        StaticLog.log.DebugFormat("Action Icon not found : category.Code={0}, category.Name={1}, category.Ear={2}, category.IconPath={3}, retval={4}",
            category.Code, category.Name, category.Ear, category.IconPath, iconFile);
      }
      return iconFile;
    }

    ///<summary>
    ///</summary>
    public object ConvertBack(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
    {
      // Only one-way bindings are supported; converting back throws.
      throw new NotImplementedException();
    }
    #endregion
    /// <summary>
    /// Shared by every GetBitmap call on this converter instance.
    /// </summary>
    private MultiIcon mMultiIcon = new MultiIcon();

    /// <summary>
    /// Native GDI call used to free the bitmap handles created by GetHbitmap.
    /// </summary>
    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);
  }
}
