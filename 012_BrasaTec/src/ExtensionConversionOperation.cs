/*
 * Turns command-line arguments into a ConversionOperation and derives values from it.
 * ParseConversionOperation sets properties by reflection, then CompleteLoad turns Input and Output
 * into full paths and hands over to CompleteLoadApp. CompleteLoadApp resolves MergeData and,
 * unless printing, fills an empty Output from the input's default output type. This order matters
 * because the derived Output reuses the already-full Input path. The remaining extension methods
 * compute the delimiter, extensions, FileTypes and file-or-folder tests from the finished
 * operation.
 */
using Serilog;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using System;
using System.Reflection;

namespace BrasaTec
{
    public static class ExtensionConversionOperation
    {
        /// <summary>
        /// Example: with PrintFile false, Output empty, Input "C:\data\a.csv" and a CSV
        /// DefaultOutputType of "xlsx", Output becomes "C:\data\a.xlsx". When the default output
        /// type is empty, Output stays empty.
        /// </summary>
        public static void CompleteLoadApp(ref ConversionOperation operation)
        {
            if (!string.IsNullOrEmpty(operation.MergeData))
            {
                try
                {
                    // GetFullPath throws on paths it cannot resolve, and the catch keeps the value
                    // as given.
                    operation.MergeData = System.IO.Path.GetFullPath(operation.MergeData);
                }
                catch (Exception ex) { }
                Log.Information("MergeData path: " + operation.MergeData);
            }


            if (!operation.PrintFile)
            {
                if (string.IsNullOrEmpty(operation.Output))
                {
                    if (!string.IsNullOrEmpty(operation.InputType().DefaultOutputType))
                        operation.Output = System.IO.Path.ChangeExtension(operation.Input, "." + operation.InputType().DefaultOutputType);
                }
                Log.Information("Output path: " + operation.Output);
            }


           
        }

        /// <summary>
        /// Example traces: "t" gives '\t' and "44" gives ','. "5" gives the control character 5,
        /// not '5', because digits are read as a character code. "0" or "300" give null, "|x" gives
        /// '|', and "" gives null.
        /// </summary>
        public static char? GetDelimiterChar(this ConversionOperation operation)
        {
            char? delimiter = null;

            if (operation.Delimiter.EqualsI("t"))
            {
                delimiter = '\t';
            }
            else if (operation.Delimiter.Length > 0)
            {

                if (int.TryParse(operation.Delimiter, out int ascii))
                {
                    if (ascii > 0 && ascii<=255)
                    {
                        delimiter = (char)ascii;
                    }
                }
                else
                {
                    delimiter = operation.Delimiter[0]; //Hack: Default to first char
                }
            }
            return delimiter;
        }
        /// <summary>
        /// Trim removes the leading dot that GetExtension returns, so "C:\in\a.csv" gives "csv" and
        /// a path without an extension gives "".
        /// </summary>
        public static string InputExt(this ConversionOperation operation)
        {
            return  string.IsNullOrEmpty(operation.Input) ? string.Empty : System.IO.Path.GetExtension(operation.Input).Trim(new char[] { '.' });
        }

        /// <summary>
        /// An empty Output falls back to the input type's DefaultOutputType, so OutputType can
        /// still be derived before CompleteLoadApp has filled Output.
        /// </summary>
        public static string OutputExt(this ConversionOperation operation)
        {
            if (!string.IsNullOrEmpty(operation.Output))
            {
                return System.IO.Path.GetExtension(operation.Output).Trim(new char[] { '.' });
            }
            return operation.InputType().DefaultOutputType;
        }

        public static FileType InputType(this ConversionOperation operation)
        {
            // GetInputFileType returns null for an unknown extension, and that null is mapped to
            // FileType.UNSET here, so callers never receive null.
            return DefaultFileTypes.Instance.GetInputFileType(operation.InputExt()) ?? FileType.UNSET;
        }
        public static FileType OutputType(this ConversionOperation operation)
        {
            return DefaultFileTypes.Instance.GetOutputFileType(operation.OutputExt(),operation.InputType()) ?? FileType.UNSET;
        }


        public static bool InputIsFolder(this ConversionOperation operation)
        {
            return operation.Input.IsDirectory();
        }
        public static bool OutputIsFolder(this ConversionOperation operation)
        {
            return operation.Output.IsDirectory();
        }

        /// <summary>
        /// True when the file exists. Otherwise it is true unless InputIsFolder reports a
        /// directory, so a path not yet on disk counts as a file. An empty Input, or any exception
        /// from the checks, gives false.
        /// </summary>
        public static bool InputIsFile(this ConversionOperation operation)
        {

            try
            {
              
                if (!operation.Input.IsNullOrEmpty())
                {
                    if (System.IO.File.Exists(operation.Input))
                    {
                        return true;
                    } else return !operation.InputIsFolder();
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Same rules as InputIsFile, applied to Output.
        /// </summary>
        public static bool OutputIsFile(this ConversionOperation operation)
        {
            try
            {
                if (!string.IsNullOrEmpty(operation.Output))
                {
                    if (System.IO.File.Exists(operation.Output))
                    {
                        return true;
                    } else  return  !operation.OutputIsFolder();
                }
            }
            catch { }

            return false;
        }









        /// <summary>
        /// Each argument is tested against every public property of ConversionOperation, using the
        /// reader that matches the property type. Arguments are handled in order, so when two
        /// arguments set the same property the later one wins. Properties with no matching argument
        /// keep their initializers.
        /// </summary>
        public static ConversionOperation ParseConversionOperation(this string[] args, bool continueOnError = false)
        {
            ConversionOperation operation = new ConversionOperation();
            PropertyInfo[] propertyInfos = operation.GetType().GetProperties();
            foreach (var item in args)
            {
                foreach (var propertyInfo in propertyInfos)
                {
                    string title = propertyInfo.Name;
                    bool argBool;
                    int argInt;
                    float argFloat;
                    string argString;
                    if (propertyInfo.PropertyType is Type type)
                    {
                        if (type == typeof(bool))
                        {
                            if (item.GetArgBool(title, out argBool))
                            {
                                propertyInfo.SetValue(operation, argBool);
                            }
                            continue;
                        }
                        else if (type == typeof(int))
                        {
                            if (item.GetArgInt(title, out argInt))
                            {
                                propertyInfo.SetValue(operation, argInt);
                            }
                            continue;
                        }
                        else if (type == typeof(float))
                        {
                            if (item.GetArgFloat(title, out argFloat))
                            {
                                propertyInfo.SetValue(operation, argFloat);
                            }
                            continue;
                        }
                        else if (type == typeof(string))
                        {
                            if (item.GetArgString(title, out argString))
                            {
                                propertyInfo.SetValue(operation, argString);
                            }
                            continue;
                        }
                    }

                    Log.Information("Unknown argument: " + item);
                    Log.Information("Name: " + title + " Type: " + propertyInfo.PropertyType.Name);
                    if (!continueOnError)
                        throw new ArgumentException(item);
                }
            }
            // CompleteLoad must run after all properties are set, because it normalises Input and
            // Output and may derive Output from Input.
            CompleteLoad(ref operation);
            return operation;
        }

        public static ConversionOperation ToConversionOperation(this System.Data.DataRow row)
        {
            var operation = new ConversionOperation(); 
            CompleteLoad(ref operation);
            return operation;
        }
    

        /// <summary>
        /// Path.GetFullPath throws on an empty path, so an empty Input or Output stays empty and
        /// CompleteLoadApp can still fill Output from Input. A relative path is resolved against
        /// the current directory.
        /// </summary>
        public static void CompleteLoad(ref ConversionOperation operation)
        {
            try
            {
                operation.Input = System.IO.Path.GetFullPath(operation.Input);
            }
            catch { }


            Log.Information("Input path: " + operation.Input);
            try
            {
                operation.Output = System.IO.Path.GetFullPath(operation.Output);

            }
            catch { }
            CompleteLoadApp(ref operation);
        }


        
    }
}
