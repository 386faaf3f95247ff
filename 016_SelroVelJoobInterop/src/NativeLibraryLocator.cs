using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using SelroVel.Joob.Exceptions;

namespace SelroVel.Joob.Interop
{
	/// <summary>
	/// Loads one native DLL by full path from a single install folder, then checks its build flags
	/// and product version against this assembly.
	/// </summary>
	internal class NativeLibraryLocator : IDisposable
	{
		[SecurityCritical]
		internal delegate string BinDirectoryResolverDelegate(); 
        
        private static BinDirectoryResolverDelegate _binDirectoryResolver;

		/// <summary>
		/// These statics are shared by every locator, so the first locator to resolve them fixes
		/// them for the whole process.
		/// </summary>
		private static string _installDirectory;
		private static AssemblyName _assemblyName;
		private static Version _version;
		private static string _filename;

		private readonly string _path;

		/// <summary>
		/// Results of josDotNetInitializer are cached, and the build-type check runs at most once
		/// per process.
		/// </summary>
		private static bool _calledJosDotNetInitializer;
		private static bool _isBuildTypeChecked;
		private static bool _isJoob;
		private static bool _isUnicode;
		private static bool _is64Bit;

		public string LocatorFilename
		{
			get { return _filename; }
		}

		public string LocatedShortName
		{
			get { return Path.GetFileName(_path); }
		}

		public string LocatedDll
		{
			get { return _path ?? string.Empty; }
		}

		internal static BinDirectoryResolverDelegate BinDirectoryResolver
		{
			[SecurityCritical]
			get { return _binDirectoryResolver; }
			[SecurityCritical]
			set { _binDirectoryResolver = value; }
		}

		private IntPtr _handle = IntPtr.Zero;
		private bool _disposed;

		[SecurityCritical]
		internal NativeLibraryLocator(string libraryName)
		{
			SetupStatics(libraryName);

			// With no install folder nothing is loaded, _path stays null, and LocatedDll returns
			// an empty string.
			if (String.IsNullOrEmpty(_installDirectory)) 
			{
				return;
			}

			_path = Path.Combine(_installDirectory, libraryName);

			// A full path plus LoadWithAlteredSearchPath makes Windows look for this DLL's own
			// dependencies in its folder.
			_handle = UnsafeNativeMethods.LoadLibraryEx(_path, IntPtr.Zero, UnsafeNativeMethods.LoadWithAlteredSearchPath);
            if (_handle == IntPtr.Zero)
            {
                string msg;
                // Must be read straight after LoadLibraryEx, before any other call can overwrite
                // the thread's last error.
                var win32Error = Marshal.GetLastWin32Error();

                switch (win32Error)
                {
                    case 5: // ERROR_ACCESS_DENIED
                        msg = String.Format(Resources.Joob_NativeDllAccessDenied, libraryName, _installDirectory);
                        break;
                    case 126: // ERROR_MOD_NOT_FOUND
                        msg = String.Format(Resources.Joob_NativeDllNotFound, libraryName, _installDirectory);
                        break;
                    case 193: // ERROR_BAD_EXE_FORMAT
                        msg = String.Format(Resources.Joob_NativeDllInvalidFormat, libraryName, _installDirectory); 
						break;
                    default:
                        msg = String.Format(Resources.Joob_NativeDllLoadLibraryFailure, libraryName, _installDirectory);
                        break;
                }

                throw new Win32Exception(win32Error, msg);
            }

		    // This calls into jomos. For any other library it first triggers the
		    // JomosNativeMethods type initializer, which loads jomos.dll.
		    IsCompatible(this);
		}

		/// <summary>
		/// This is not dependent on the successful locating and "pinvoking" against any native dll.
		/// This means that certain basic aspects (as guaranteed by Joob.Interop and the C Libraries ifdef'd 
		/// from those assemblies) can be checked.
		/// </summary>
		/// <param name="locator">
		/// If <c>Null</c> the locator data (check against any dll) will be obtained from lib available to jomos (P/Invoke).
		/// That is, we check that everything is compatable with the dlls it can access.  For us that means jomos.
		/// 
		/// If <c>Not Null</c> SelroVel.Joob.Interop will be checked against the file version data associated with the 
		/// located dll described by the locator.
		/// </param>
		[SecuritySafeCritical]
		public static void IsCompatible(NativeLibraryLocator locator)
		{
			if (!_calledJosDotNetInitializer)
			{
				JomosNativeMethods.josDotNetInitializer(out _isJoob, out _isUnicode, out _is64Bit);
				_calledJosDotNetInitializer = true;
			}

			if (locator == null)
			{
				locator = JomosNativeMethods.NativeLibraryLocator;	
			}
			
			// The flag is set before any throw, so after one failure later calls skip straight to
			// the version check.
			if (!_isBuildTypeChecked)
			{
				_isBuildTypeChecked = true;

				var dict = new System.Collections.Generic.Dictionary<String, String>();
				
                if (_isJoob)
					dict.Add("Product", String.Format(Resources.Joob_NativeDllProductMismatch, "JADE", "JOOB"));

				if (_isUnicode)
					dict.Add("Build Type", String.Format(Resources.Joob_NativeDllCharacterSetMismatch, "ANSI", "Unicode"));

				if (!_is64Bit)
					dict.Add("Pointer Size", String.Format(Resources.Joob_NativeDllPointerSizeMismatch, "64", "32"));

				if (dict.Count > 0)
				{
					var badImageFormatException = new BadImageFormatException(String.Format(Resources.Joob_NativeDllIncompatible, locator.LocatorFilename, locator.LocatedShortName), locator.LocatedDll);

					foreach (var pair in dict)
					{
						badImageFormatException.Data.Add(pair.Key, pair.Value);
					}
                    throw badImageFormatException;
				}
			}

			// this assumes the .NET dll bearing SelroVel.Joob.Interop (that the IsCompatible is in) 
			// and the dll being checked against each other have the same version data bound as resources into the dll.
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(locator.LocatedDll);
			if (versionInfo.ProductMajorPart != _version.Major || 
				versionInfo.ProductMinorPart != _version.Minor || 
				versionInfo.ProductBuildPart != _version.Build)
			{
				throw new BadImageFormatException(String.Format(Resources.Joob_NativeDllVersionMismatch,
					locator.LocatorFilename, 
					_version.Major, _version.Minor, _version.Build,
					versionInfo.FileName, 
					versionInfo.ProductMajorPart, versionInfo.ProductMinorPart, versionInfo.ProductBuildPart, versionInfo.ProductPrivatePart), locator.LocatedDll);
			}
		}


		[SecurityCritical]
		private void SetupStatics(string libraryName)
		{
			// The first call captures this assembly's name, version and file path for all
			// locators.
			if (_version == null)
			{
				_assemblyName = Assembly.GetExecutingAssembly().GetName();
				_version = _assemblyName.Version;

				var codeBase = new Uri(_assemblyName.CodeBase);
				// CodeBase is a URI; LocalPath turns a file URI into a plain path, and any other
				// scheme is kept as given.
				_filename = codeBase.IsFile ? codeBase.LocalPath : _assemblyName.CodeBase;
			}

			// The folder is resolved only while it is still empty, so later library names never
			// change it.
			if (String.IsNullOrEmpty(_installDirectory))
			{
				// A relative name is checked against the current directory, which then takes
				// precedence over the resolver and the assembly folder.
				if (File.Exists(libraryName))
				{
					_installDirectory = Environment.CurrentDirectory;
				}
				else if (BinDirectoryResolver != null)
				{
					_installDirectory = BinDirectoryResolver();
				}
				else
				{
					// Fallback: the folder that holds this assembly.
					_installDirectory = Directory.GetParent(_filename).FullName;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~NativeLibraryLocator()
		{
			Dispose(false);
		}

		/// <summary>
		/// The module is freed only on an explicit Dispose. From the finalizer the handle is left
		/// as is and the DLL stays loaded.
		/// </summary>
		[SecuritySafeCritical]
		protected void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			// Set first, so a repeated Dispose does nothing.
			_disposed = true;

            if (disposing && _handle != IntPtr.Zero)
            {
                UnsafeNativeMethods.FreeLibrary(_handle);
                _handle = IntPtr.Zero;
            }
		}
	}
}
