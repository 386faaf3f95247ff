/*
 * Reads version facts about a file on disk. File and product versions come from the Win32 version
 * resource through FileVersionInfo. Assembly version, CLR image version and target-framework name
 * come from loading the file in the reflection-only context. Every method returns an empty string
 * when the path is null, empty or not an existing file, or when any step throws.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace BrasaTec.Common.DotNet
{
	/// <summary>
	/// 주어진 경로, 혹은 GAC에서 닷넷 버전을 확인해 주는 유틸리티 클래스
	/// </summary>
	public class DotNetDLLVersion
	{
		/// <summary>C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Data.dll 4.8.4494.0 4.0/4.5/4.5.1/4.5.2/4.6/4.6.1</summary>
		public string FileVersion(string path)
		{
			try
			{
				// FileVersion comes from the file's version resource, not from assembly metadata,
				// so it also answers for native DLLs. The summary shows a 4.8.x file version
				// beside assembly version 4.0.0.0.
				return !Extensions.CheckExistsFile(path) ? string.Empty : FileVersionInfo.GetVersionInfo(path).FileVersion;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Data.dll 4.8.4494.0 4.0/4.5/4.5.1/4.5.2/4.6/4.6.1</summary>
		public string ProductVersion(string path)
		{
			try
			{
				return !Extensions.CheckExistsFile(path) ? string.Empty : FileVersionInfo.GetVersionInfo(path).ProductVersion;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// 파일에서 읽은 .NET 어셈블리의 버전
		/// C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Data.dll 4.0.0.0
		/// </summary>
		public string AssemblyVersion(string path)
		{
			try
			{
				if (!Extensions.CheckExistsFile(path))
				{
					return string.Empty;
				}

				// Reflection-only loading reads metadata without running the assembly's code. A
				// file that is not a managed assembly throws here and ends in the empty string.
				Assembly assembly = Assembly.ReflectionOnlyLoadFrom(path);
				// ToString(4) gives all four parts, for example 4.0.0.0.
				return assembly == null ? string.Empty : assembly.GetName().Version.ToString(4);
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// 파일에서 읽은 .NET 어셈블리의 CLR 런타임 버전
		/// C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Data.dll v4.0.30319
		/// </summary>
		public string AssemblyImageRuntimeVersion(string path)
		{
			try
			{
				if (!Extensions.CheckExistsFile(path))
				{
					return string.Empty;
				}

				Assembly assembly = Assembly.ReflectionOnlyLoadFrom(path);
				return assembly == null ? string.Empty : assembly.ImageRuntimeVersion;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// TargetFramework
		/// C:\Windows\Microsoft.NET\Framework64\v4.0.30319\System.Data.dll v4.0.30319 System.Reflection.Emit TargetFrameworkAttribute .NET Framework 4.7.2 4.2 False 40
		/// </summary>
		public string AssemblyTargetFramework(string path)
		{
			try
			{
				if (!Extensions.CheckExistsFile(path))
				{
					return string.Empty;
				}

				Assembly assembly = Assembly.ReflectionOnlyLoadFrom(path);

				foreach (CustomAttributeData attr in assembly.GetCustomAttributesData())
				{
					if (attr.NamedArguments == null) continue;

					foreach (CustomAttributeNamedArgument arg in attr.NamedArguments)
					{
						// The first named argument called FrameworkDisplayName wins, compared
						// case-insensitively. Attributes without that argument are skipped.
						if (arg.MemberInfo.Name.Equals("FrameworkDisplayName", StringComparison.InvariantCultureIgnoreCase))
						{
							return arg.TypedValue.Value.ToString();
						}
					}
				}
			}
			catch
			{
				// Ignorable
			}

			return string.Empty;
		}
	}
}
