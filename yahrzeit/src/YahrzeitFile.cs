using System;
using System.Collections;
using System.IO;

/// <summary>
/// One record of the board: the name, the text of its cell (RTF when it starts with "{"), the
/// Gregorian date of death and the html files shown by HTMLViewer.
/// </summary>
public class YahrzeitData
{
   public string name;
   public string text;
   public int    gday;
   public int    gmonth;
   public int    gyear;
   public bool   afterSunset;
   public string htmlPerson;
   public string htmlRelatives;
}

//////////////////////////////////////////////////////////////////////////

/// <summary>
/// Keeps the records in the file "yahrzeit-data" beside the program, one key=value line per
/// field, numbered from 1 to Count. Texts go through the escaping of SettingsBase.
/// </summary>
public class YahrzeitFile : SettingsBase
{
   private const string FILENAME = "yahrzeit-data";

   private ArrayList yahrzeitList;

   public YahrzeitFile() : base(FILENAME)
   {
      Reload();
   }

   //////////////////////////////////////////////////////////////////////////

   public ArrayList GetYahrzeitList()
   {
      return yahrzeitList;
   }

   //////////////////////////////////////////////////////////////////////////

   public void Reload()
   {
      yahrzeitList = new ArrayList();

      int count = LoadInt("Count", 0);

      for(int i=1; i<=count; i++)
      {
         YahrzeitData y = new YahrzeitData();
         y.name          = LoadEncodedString("Name"          + i, "");
         y.text          = LoadEncodedString("Text"          + i, "");
         y.gday          = LoadInt          ("Day"           + i, 1);
         y.gmonth        = LoadInt          ("Month"         + i, 1);
         y.gyear         = LoadInt          ("Year"          + i, 2000);
         y.afterSunset   = LoadBool         ("AfterSunset"   + i, false);
         y.htmlPerson    = LoadEncodedString("HtmlPerson"    + i, "");
         y.htmlRelatives = LoadEncodedString("HtmlRelatives" + i, "");
         yahrzeitList.Add(y);
      }
   }

   //////////////////////////////////////////////////////////////////////////

   public void SaveList(ArrayList list)
   {
      // The old file goes first, so no lines of removed records are left behind.
      File.Delete(FullFileName.Get(FILENAME));

      SaveInt("Count", list.Count);

      int i = 0;
      foreach(YahrzeitData y in list)
      {
         i++;
         SaveEncodedString("Name"          + i, y.name);
         SaveEncodedString("Text"          + i, y.text);
         SaveInt          ("Day"           + i, y.gday);
         SaveInt          ("Month"         + i, y.gmonth);
         SaveInt          ("Year"          + i, y.gyear);
         SaveBool         ("AfterSunset"   + i, y.afterSunset);
         SaveEncodedString("HtmlPerson"    + i, y.htmlPerson    == null ? "" : y.htmlPerson);
         SaveEncodedString("HtmlRelatives" + i, y.htmlRelatives == null ? "" : y.htmlRelatives);
      }

      yahrzeitList = new ArrayList(list);
   }
}
