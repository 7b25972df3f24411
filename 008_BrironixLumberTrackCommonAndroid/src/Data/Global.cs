/*
 * Holds application-wide constants and static helpers: a fixed table of UI field widths looked up
 * by name, loading of the color scheme from configuration codes, a lazily cached application
 * directory, and number parsing that yields zero instead of throwing. Fields is built once, when
 * the class is first used, and GetUIScheme reads CodesMasterData and then hands the chosen scheme
 * to UIScheme.SetColors.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Common.Android.Data
{
  public class Global
  {
    // PSI version number        
    public const string PSI_VERSION = "10.9.1";
    /// <summary>
    /// ApplicationVersion always equals PSI_VERSION, so changing the version needs only the one
    /// constant.
    /// </summary>
    public const string ApplicationVersion = PSI_VERSION;

    // Android application information
    public const string Copyright = "1972-2016";

    public const string PackageName = "LumberTrack";

    // Central global utils class.
    private Global() {}

    /// <summary>
    /// Fixed lookup of maximum input widths by field name; the list is filled once in the
    /// constructor and not changed afterwards.
    /// </summary>
    public class UIFields
    {
      private ArrayList m_Collection;

      public UIFields()
      {
        m_Collection=new ArrayList();

        m_Collection.Add(new Field("TransType",3));
        m_Collection.Add(new Field("TransNum",8));

        m_Collection.Add(new Field("TagNum",25));
        m_Collection.Add(new Field("LoadNum",25));

        m_Collection.Add(new Field("ProType",2));

        m_Collection.Add(new Field("Loc",12));
        m_Collection.Add(new Field("SubLoc",6));

        m_Collection.Add(new Field("Desc1",20));
        m_Collection.Add(new Field("Desc2",20));
        m_Collection.Add(new Field("Desc3",20));
        m_Collection.Add(new Field("Desc4",20));
        m_Collection.Add(new Field("Desc5",20));
        m_Collection.Add(new Field("Desc6",20));
        m_Collection.Add(new Field("Desc7",20));

        m_Collection.Add(new Field("InvDesc1",10));
        m_Collection.Add(new Field("InvDesc2",10));
        m_Collection.Add(new Field("InvDesc3",10));
        m_Collection.Add(new Field("InvDesc4",10));
        m_Collection.Add(new Field("InvDesc5",10));

        m_Collection.Add(new Field("Height",8));
        m_Collection.Add(new Field("Layers",2));
        m_Collection.Add(new Field("Shrinkage",13));

        m_Collection.Add(new Field("Status",1));
        m_Collection.Add(new Field("ExpVolume",8));
        m_Collection.Add(new Field("LoadStatus",1));

        m_Collection.Add(new Field("Grade",20));
        m_Collection.Add(new Field("HotKey",1));
        m_Collection.Add(new Field("SurfaceMeasure", 2));
      }

      /// <summary>
      /// Scans the list in insertion order with a case-sensitive name match and returns the first
      /// width found, so "Loc" gives 12 while an unknown name such as "loc" gives 0 rather than
      /// throwing.
      /// </summary>
      public int FieldWidth(string strField)
      {
        int lintWidth=0;

        foreach (Field lItem in m_Collection)
        {
          if(lItem.Name==strField)
          {
            lintWidth=lItem.Width;
            break;
          }
        }

        return lintWidth;
      }
    }
    
    // Load the color scheme from the database configuration
    public static void GetUIScheme()
    {
      // Any exception from the code lookup or from SetColors is swallowed, so a failure leaves the
      // colors however they were before the call.
      try
      {
        // Blue stays the default when there is no COLOR code or its value is anything other than
        // CONTRAST or BLUE, compared without regard to case.
        ColorScheme ltenScheme = ColorScheme.Blue;

        object lobjColor = CodesMasterData.GetCodeValue("CONFIG","COLOR");

        if (lobjColor!=null)
        {
          string lstrColor=lobjColor.ToString();

          if (lstrColor.ToUpper() == "CONTRAST")
            ltenScheme = ColorScheme.Contrast;
          else if (lstrColor.ToUpper() == "BLUE")
            ltenScheme = ColorScheme.Blue;
        }
        
        UIScheme.SetColors(ltenScheme);
      }
      catch
      {
      }
    }
    
    private class Field
    {
      string m_strName;
      int m_intWidth;

      public string Name
      {
        get {return m_strName;}
      }

      public int Width
      {
        get {return m_intWidth;}
      }

      public Field(string strName,int intWidth)
      {
        m_strName=strName;
        m_intWidth=intWidth;
      }
    }

        #region Conversions

    internal static string AppPath
    {
      get
      {
        // An empty string marks the path as not yet computed; the first read resolves the
        // directory of the executing assembly's CodeBase and caches it for later reads.
        if (m_strAppPath=="")
          m_strAppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

        return m_strAppPath;
      }
    }

    private static string m_strAppPath="";
    public static UIFields Fields = new UIFields();

    /// <summary>
    /// Returns 0 for any input that float.Parse rejects, including null, so a caller cannot tell
    /// "0" from bad text; parsing follows the current culture.
    /// </summary>
    public static float ToFloat(string strValue)
    {
      float lfltValue=0;
      try 
      {
        lfltValue=float.Parse(strValue);
      }
      catch
      {
      }

      return lfltValue;
    }

    /// <summary>
    /// Same zero-on-failure rule as ToFloat: "12" gives 12, while "12.5" or an out-of-range value
    /// gives 0.
    /// </summary>
    public static int ToInt32(string strValue)
    {
      int lintValue=0;
      try 
      {
        lintValue = int.Parse(strValue);
      }
      catch
      {
      }

      return lintValue;
    }

    #endregion
  }
}
