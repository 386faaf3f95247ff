using System;
using BrasaTec.Common.Extension;

namespace BrasaTec
{
  internal static class ExtensionArgParser
  {
    public static bool IsArgString(this string arg, string name)
    {
      return arg.StartsWith("--" + name + "=", StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool IsArgBool(this string arg, string name)
    {
      return arg.Equals("--" + name, StringComparison.InvariantCultureIgnoreCase);
    }

    public static string GetArgStringValue(this string arg, string name)
    {
      // get value after the "="
      // Remove "
      return arg.Substring((("--" + name + "=").Length)).Trim('\"');
    }

    public static bool GetArgString(this string arg, string name, out string val)
    {
      if (IsArgString(arg, name))
      {
        val = GetArgStringValue(arg, name);
        return true;
      }
      val = "";
      return false;
    }

    /// <summary>
    /// float.TryParse uses the current culture, so a decimal comma may be needed on some machines.
    /// </summary>
    public static bool GetArgFloat(this string arg, string name, out float val)
    {
      if (IsArgString(arg, name) && float.TryParse(GetArgStringValue(arg, name), out float myVal))
      {
        val = myVal;
        return true;
      }
      val = 0;
      return false;
    }

    public static bool GetArgInt(this string arg, string name, out int val)
    {
      if (IsArgString(arg, name) && Int32.TryParse(GetArgStringValue(arg, name), out int myVal))
      {
        val = myVal;
        return true;
      }
      val = 0;
      return false;
    }

    /// <summary>
    /// A "=true" value sets true and any other value sets false; a bare flag with the exact
    /// name sets true; a missing flag gives false.
    /// </summary>
    public static bool GetArgBool(this string arg, string name, out bool val)
    {
      if (IsArgString(arg, name))
      {
        // old style LaunchBrowser={ “true”|false }
        val = GetArgStringValue(arg, name).EqualsI("true");
        return true;
      }
      else if (IsArgBool(arg, name))
      {
        val = true;
        return true;
      }
      val = false;
      return false;
    }

    // Warning *** If a value is not set in any argument it is assigned a value type of default
    //   false for bool
    //   0 for numbers
    //   null for anything else

    public static bool GetArgString(this string[] args, string name, out string val)
    {
      // The first matching argument wins, so later repeats of the same switch are ignored.
      foreach (string arg in args)
      {
        if (GetArgString(arg, name, out val))
        {
          return true;
        }
      }
      val = "";
      return false;
    }

    public static bool GetArgInt(this string[] args, string name, out int val)
    {
      foreach (string arg in args)
      {
        if (GetArgInt(arg, name, out val))
        {
          return true;
        }
      }
      val = 0;
      return false;
    }

    public static bool GetArgBool(this string[] args, string name, out bool val)
    {
      foreach (string arg in args)
      {
        if (GetArgBool(arg, name, out val))
        {
          return true;
        }
      }
      val = false;
      return false;
    }
  }
}
