/*
 * Parses jadregb report output line by line. A line containing Primary, Secondary or Relational
 * marks the next line as version details for that kind, and those details are parsed by
 * JadeVersionInfo. The count properties return -1 when a section is absent, and the string
 * properties return null.
 */
namespace BrasaTec.Common.Registration
{
   using System.Collections.Generic;

   public class JadeControlVersionInfo
   {
      public JadeControlVersionInfo(string[] fileContents)
      {
         var cc = new List<string>(fileContents);
         for (var i = 0; i < cc.Count; i++)
         {
            var content = cc[i].Trim();
            // The three checks are independent substring tests, so one line can match more than
            // one. A later header of the same kind overwrites the earlier result, and a header on
            // the last line is ignored.
            if (content.Contains("Primary"))
            {
               if (i + 1 < cc.Count)
                  Primary = new JadeVersionInfo(cc[i + 1].Trim());
            }
            if (content.Contains("Secondary"))
            {
               if (i + 1 < cc.Count)
                  Secondary = new JadeVersionInfo(cc[i + 1].Trim());
            }
            if (content.Contains("Relational"))
            {
               if (i + 1 < cc.Count)
                  Rps = new JadeVersionInfo(cc[i + 1].Trim());
            }
         }
      }

      public int GetPrimaryProcessCount
      {
         get { return Primary != null ? Primary.ProcessLicences : -1; }
      }

      public string GetPrimaryString
      {
         get { return GetString(Primary); }
      }

      public int GetRpsProcessCount
      {
         get { return Rps != null ? Rps.ProcessLicences : -1; }
      }

      public string GetRpsString
      {
         get { return GetString(Rps); }
      }

      public int GetSecondaryProcessCount
      {
         get { return Secondary != null ? Secondary.ProcessLicences : -1; }
      }

      public string GetSecondaryString
      {
         get { return GetString(Secondary); }
      }

      public JadeVersionInfo Primary { get; }
      public JadeVersionInfo Rps { get; }
      public JadeVersionInfo Secondary { get; }

      private static string GetString(JadeVersionInfo info)
      {
         if (info == null)
            return null;

         // With 5 process licences and 0 developer licences this gives "5 Processes"; with 5 and 2
         // it gives "5 Processes, 2 Developer".
         return info.DeveloperLicences <= 0
            ? $"{info.ProcessLicences} Processes"
            : $"{info.ProcessLicences} Processes, {info.DeveloperLicences} Developer";
      }
   }
}
