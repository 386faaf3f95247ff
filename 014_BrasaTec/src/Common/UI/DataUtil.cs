/*
 * Converts a List<T> into a DataTable with one column per public instance field or property of T
 * and one row per item, read through reflection. The table is named after T plus List, e.g. Person
 * gives PersonList.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace BrasaTec.Common.UI
{
    public static class DataUtil
    {
        public static DataTable GenericListToDataTable<T>(List<T> list)
        {
            var type = list.GetType();

            // Null is returned when the list's runtime type is not itself generic, as with a
            // non-generic class derived from List<T>.
            if (type.IsGenericType == false)
            {
                return null;
            }

            var cellType = type.GetGenericArguments()[0];

            var table = new DataTable(cellType.Name + "List");

            // GetMembers also returns methods, constructors and events; the switch keeps only
            // fields and properties, and columns follow GetMembers order.
            foreach (var item in cellType.GetMembers(BindingFlags.Instance | BindingFlags.Public))
            {
                switch (item.MemberType)
                {
                    case MemberTypes.Field:
                        if (item is FieldInfo field)
                        {
                            table.Columns.Add(field.Name, field.FieldType);
                        }

                        break;

                    case MemberTypes.Property:
                        if (item is PropertyInfo meth)
                        {
                            table.Columns.Add(meth.Name, meth.PropertyType);
                        }

                        break;
                }
            }

            foreach (var obj in list)
            {
                var cols = 0;
                var rArray = new object[table.Columns.Count];

                foreach (DataColumn column in table.Columns)
                {
                    // Each cell looks its member up again by column name and takes the first
                    // match, stored at index cols so values line up with columns; e.g. columns Id
                    // and Name give the row {Id, Name}.
                    var value = cellType.GetMember(column.ColumnName)[0];

                    switch (value.MemberType)
                    {
                        case MemberTypes.Field:
                            if (value is FieldInfo field)
                            {
                                rArray[cols] = field.GetValue(obj);
                            }

                            break;

                        case MemberTypes.Property:
                            if (value is PropertyInfo prop)
                            {
                                rArray[cols] = prop.GetValue(obj, null);
                            }

                            break;
                    }

                    cols += 1;
                }

                table.Rows.Add(rArray);
            }

            return table;
        }
    }
}
