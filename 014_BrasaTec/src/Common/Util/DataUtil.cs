/*
 * Builds a DataTable from a List<T> by reflection, with one column per public instance property or
 * field of T and one row per item, naming the table after T plus List.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace BrasaTec.Common.Util
{
    internal static class DataUtil
    {
        public static DataTable GenericListToDataTable<T>(List<T> list)
        {
            DataTable dt = null;
            Type listType = list.GetType();

            // If the list's runtime type is not generic, e.g. a non-generic subclass of List<T>,
            // nothing is built and null is returned; a null list throws on GetType.
            if (listType.IsGenericType)
            {
                //Determine the underlying type the List<> contains
                Type elementType = listType.GetGenericArguments()[0];

                //create empty table - name it according to the type it holds
                dt = new DataTable(elementType.Name + "List");

                //define the table - add a column for each public 
                //property or field
                MemberInfo[] miArray = elementType.GetMembers(
                                               BindingFlags.Public | BindingFlags.Instance
                                           );

                // Other members such as methods add no columns; column order follows GetMembers.
                foreach (MemberInfo mi in miArray)
                {
                    if (mi.MemberType == MemberTypes.Property)
                    {
                        PropertyInfo pi = mi as PropertyInfo;
                        dt.Columns.Add(pi.Name, pi.PropertyType);
                    }
                    else if (mi.MemberType == MemberTypes.Field)
                    {
                        FieldInfo fi = mi as FieldInfo;
                        dt.Columns.Add(fi.Name, fi.FieldType);
                    }
                }

                // Populate the table
                foreach (T record in list)
                {
                    int i = 0;
                    object[] fieldValues = new object[dt.Columns.Count];

                    foreach (DataColumn c in dt.Columns)
                    {
                        // Each value is found by its column name, taking the first member with
                        // that name, and stored at index i so it lines up with its column; e.g.
                        // class Item with Id and Price gives table ItemList with rows {Id, Price}.
                        MemberInfo mi = elementType.GetMember(c.ColumnName)[0];
                        if (mi.MemberType == MemberTypes.Property)
                        {
                            PropertyInfo pi = mi as PropertyInfo;
                            fieldValues[i] = pi.GetValue(record, null);
                        }
                        else if (mi.MemberType == MemberTypes.Field)
                        {
                            FieldInfo fi = mi as FieldInfo;
                            fieldValues[i] = fi.GetValue(record);
                        }
                        i++;
                    }
                    dt.Rows.Add(fieldValues);
                }
            }
            return dt;
        }
    }
}
