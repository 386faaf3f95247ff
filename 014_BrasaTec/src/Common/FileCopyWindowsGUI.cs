/*
 * Copies directory trees through internal members of the Microsoft.VisualBasic FileSystem class,
 * reached by reflection. GetEnumEntry and GetEnumValue look up values of internal enum types by
 * name, and GetUnderlyingEnumValue converts such a value to its integer form so that flags can be
 * combined. DoCopy calls the internal CopyOrMoveDirectory with all dialogs shown and lets
 * exceptions reach the caller. DoCopyOverwrite adds the no-confirmation flag, calls the internal
 * ShellFileOperation directly and turns any exception into false. Under Mono it uses the public
 * CopyDirectory instead.
 */
namespace BrasaTec.Common
{
    using System;
    using System.IO;
    using System.Reflection;

    using Microsoft.VisualBasic.FileIO;

    using BrasaTec.Common.Extension;

    // Sets things by reflection.
    public class FileCopyWindowsGUI
    {
        /// <summary>
        /// Combines the two helpers below, returning the named entry already converted to its
        /// underlying integer type.
        /// </summary>
        public static object GetEnumValue(Type type, string name)
        {
            return FileCopyWindowsGUI.GetUnderlyingEnumValue(FileCopyWindowsGUI.GetEnumEntry(type, name));
        }

        public static object GetEnumEntry(Type type, string name)
        {
            string[] names = Enum.GetNames(type);
            Array values = Enum.GetValues(type);
            // Takes the first name that EqualsI accepts. When no name matches, FindIndex returns
            // -1 and GetValue(-1) throws, so callers must pass a name the enum really has.
            int index = Array.FindIndex(
                names,
                (enumname) => enumname.EqualsI(name));
            return values.GetValue(index);
        }

        public static object GetUnderlyingEnumValue(object value)
        {
            // Convert.ChangeType boxes the value as the enum's underlying type, for example a
            // ushort for an enum based on ushort. Callers that unbox the result must cast to
            // exactly that type.
            return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
        }

        public static void DoCopy(string sourceDirectoryPath, string destinationDirectoryPath, bool overwrite)
        {
            UICancelOption reflect_uicancel = UICancelOption.ThrowException;
            // The enum types are internal, so they are found by name in the same assembly as
            // FileSystem.
            object reflect_uioption = GetEnumEntry(typeof(FileSystem).Assembly.GetType("Microsoft.VisualBasic.FileIO.FileSystem+UIOptionInternal"), "AllDialogs"); // FileSystem.UIOptionInternal.AllDialogs;
            object reflect_copyormove = GetEnumEntry(typeof(FileSystem).Assembly.GetType("Microsoft.VisualBasic.FileIO.FileSystem+CopyOrMove"), "Copy"); // FileSystem.CopyOrMove.Copy.
            MethodInfo copyOrMoveDirectoryMethods = typeof(FileSystem).GetMethod("CopyOrMoveDirectory", BindingFlags.Static | BindingFlags.NonPublic);
            // There is no catch here, so a cancel or copy error comes back from Invoke wrapped in
            // a TargetInvocationException.
            copyOrMoveDirectoryMethods.Invoke(null, new object[] { reflect_copyormove, sourceDirectoryPath, destinationDirectoryPath, overwrite, reflect_uioption, reflect_uicancel });
        }

        public static bool DoCopyOverwrite(string sourceDirectoryPath, string destinationDirectoryPath)
        {
            try
            {
                if (BrasaTec.Common.Machine.Arch.IsRunningOnMono) // no Windows shell under Mono: a plain copy merges the same way
                {
                    // Under Mono the public CopyDirectory call is used, with overwrite set to
                    // true.
                    FileSystem.CopyDirectory(sourceDirectoryPath, destinationDirectoryPath, true);
                    return true;
                }
                // ref: https://referencesource.microsoft.com/#Microsoft.VisualBasic/FileIO/FileSystem.vb
                UICancelOption reflect_uicancel = UICancelOption.ThrowException;
                object reflect_uioption = GetEnumEntry(typeof(FileSystem).Assembly.GetType("Microsoft.VisualBasic.FileIO.FileSystem+UIOptionInternal"), "AllDialogs"); // FileSystem.UIOptionInternal.AllDialogs;

                // Get FileSystem.GetOperationFlags by reflection
                MethodInfo getOperationsFlags = typeof(FileSystem).GetMethod("GetOperationFlags", BindingFlags.Static | BindingFlags.NonPublic);

                object[] parameterList = new object[1] { reflect_uioption };
                // Gets the internal flag set that FileSystem itself would use for the AllDialogs
                // option, so the shell copy below starts from the library's own settings.
                object flags = getOperationsFlags.Invoke(null, parameterList);

                Type NativeMethods = typeof(FileSystem).Assembly.GetType("Microsoft.VisualBasic.CompilerServices.NativeMethods+ShFileOperationFlags");
                // The unbox to ushort succeeds only if the flag enum's underlying type is ushort.
                // Any other type throws InvalidCastException, and the catch below then returns
                // false.
                uint result = (ushort)GetUnderlyingEnumValue(flags);

                uint cancelquiet = (ushort)GetEnumValue(NativeMethods, "FOF_NOCONFIRMATION");
                // Adding FOF_NOCONFIRMATION to the AllDialogs flags keeps the progress dialogs but
                // answers the shell's overwrite questions automatically.
                result = result | cancelquiet;

                // Set and convert to enum type == ShFileOperationFlags
                object shflags = Enum.ToObject(NativeMethods, result);

                object sh_copy = GetEnumEntry(typeof(FileSystem).Assembly.GetType("Microsoft.VisualBasic.CompilerServices.NativeMethods+SHFileOperationType"), "FO_COPY");
                object reflect_filedirectory = GetEnumEntry(typeof(FileSystem).Assembly.GetType("Microsoft.VisualBasic.FileIO.FileSystem+FileOrDirectory"), "Directory");

                // Check if destination exists. If it does, append \* to the source path param.
                // Otherwise use default settings (assuming destination doesn't exist.)
                // Call ShellFileOperation

                string sourcePath = sourceDirectoryPath;
                string destinationPath = destinationDirectoryPath;

                // For an existing destination, the wildcard makes the shell copy the source's
                // contents into it rather than a nested copy of the source folder.
                if (Directory.Exists(destinationPath))
                {
                    sourcePath = Path.Combine(sourceDirectoryPath, "*");
                }
                else
                {
                    // Only the parent is created, so the shell copy itself creates the destination
                    // folder from the source folder.
                    Directory.CreateDirectory(FileSystem.GetParentPath(destinationPath));
                }

                object[] parameters = new object[] { sh_copy, shflags, sourcePath, destinationPath, reflect_uicancel, reflect_filedirectory };

                // NB: make sure the folder structure exists!
                typeof(FileSystem).GetMethod("ShellFileOperation", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, parameters);
                return true;
            }
            catch
            {
                // Every failure gives false, including a reflection lookup that returns null and a
                // user cancel, which is raised as an exception because ThrowException is passed.
                return false;
            }
        }
    }
}
