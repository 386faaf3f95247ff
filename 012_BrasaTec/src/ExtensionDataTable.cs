/*
 * Reads a named column from a DataRow as a string, float, int or bool. Each reader returns true
 * and writes the ref argument only on success. A missing column, a null value or an unconvertible
 * value leaves the caller's value unchanged and returns false. The numeric and bool readers first
 * try the column as text and parse it, then try it as the target type itself, swallowing each
 * attempt's exceptions.
 */
using System.Data;

namespace BrasaTec
{
    public static class ExtensionDataTable
    {
   

        
            /// <summary>
            /// Field&lt;string&gt; throws InvalidCastException for a non-string column, and the
            /// catch turns that into false. DBNull comes back as null and also gives false.
            /// </summary>
            public static bool GetString(this DataRow row, string name, ref string val)
            {
                if (row.Table.Columns[name] != null)
                {
                    try
                    {
                        var value = row.Field<string>(name);
                        if (value != null)
                        {
                            val = value;
                            return true;
                        }
                    }
                    catch { }
                }
                return false;
            }

            /// <summary>
            /// Example: a string column holding "2.5" is parsed with the current culture. A float
            /// column fails the string cast and is read by Field&lt;float?&gt;. A double column
            /// fails both casts, because Field performs an unboxing cast, and returns false.
            /// </summary>
            public static bool GetFloat(this DataRow row, string name, ref float val)
            {
                if (row.Table.Columns[name] != null)
                {
                    try
                    {
                        var valueString = row.Field<string>(name);
                        float valueFloat;
                        if (valueString != null)
                        {
                            if (float.TryParse(valueString, out valueFloat))
                            {
                                val = valueFloat;
                                return true;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        var value = row.Field<float?>(name);
                        if (value!=null)
                        {
                            val = (float)value;
                            return true;
                        }
                    }
                    catch{}

                }

                return false;
            }

            /// <summary>
            /// Same two steps for int: text such as "42" parses and an int column is read directly.
            /// A long column, or text like "4.2", gives false.
            /// </summary>
            public static bool GetInt(this DataRow row, string name, ref int val)
            {
                if (row.Table.Columns[name] != null)
                {
                    try
                    {
                        var valueString = row.Field<string>(name);
                        int valueInt;
                        if (valueString != null)
                        {
                            if (int.TryParse(valueString, out valueInt))
                            {
                                val = valueInt;
                                return true;
                            }
                        }
                    }
                    catch { }

                    try
                    {
                        var value = row.Field<int?>(name);
                        if (value!=null)
                        {
                            val = (int)value;
                            return true;
                        }
                    }
                    catch { }
                }
                

                return false;
            }

            /// <summary>
            /// bool.TryParse accepts "true" or "false" in any letter case. The second step reads a
            /// bool column, and DBNull there makes Field&lt;bool&gt; throw, giving false.
            /// </summary>
            public static bool GetBool(this DataRow row, string name, ref bool val)
            {
                if (row.Table.Columns[name] != null)
                {
                    try
                    {
                        var valueString = row.Field<string>(name);
                        bool valueBool;
                        if (valueString != null)
                        {
                            if (bool.TryParse(valueString, out valueBool))
                            {
                                val = valueBool;
                                return true;
                            }
                        }
                    }
                    catch { }
                    
                    try
                    {
                        var value = row.Field<bool>(name);
                        val = value;
                        return true;
                    }
                    catch { }
                }
                return false;
            }


       
        }
}
