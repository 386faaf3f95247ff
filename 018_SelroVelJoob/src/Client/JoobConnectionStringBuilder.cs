/*
 * Holds Joob connection settings as keyword/value pairs in a DbConnectionStringBuilder and exposes
 * them as typed properties. GetDefaultBuilder reads the default connection name from the Joob
 * configuration section. It then passes that name to CreateFromConfig, which finds the matching
 * application connection string, parses it into a new builder and stamps the name on it. Each
 * property getter supplies its own default when its key is absent. VerifyConnectionString checks
 * DataSource and then ConfigFile. DefaultMissingValues fills both, and it must set DataSource
 * first because ConfigFile is built from it.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace SelroVel.Joob.Client
{
	using System.Linq;
	using Configuration;
#pragma warning disable 1591
	public sealed class JoobConnectionStringBuilder : DbConnectionStringBuilder, IJoobConnectionStringBuilder
	{
		private SectionCollection _appConfigSections;

		/// <summary>
		/// This constructor only checks that the Joob section exists, and throws
		/// ConfigurationErrorsException if it does not; the builder starts with no keys.
		/// </summary>
		public JoobConnectionStringBuilder()
		{
			if (JoobConfigurationSection.Settings == null)
                throw new ConfigurationErrorsException("Configuration Settings element not found for Joob");
		}

		public JoobConnectionStringBuilder(String connectionString)
		{
			var setting = JoobConfigurationSection.Settings;
			// Setting the base ConnectionString parses the text into the keyword dictionary that
			// every property below reads from.
			ConnectionString = connectionString;
		}

		/// <summary>
		/// Reads the JoobConfigurationSection of the current config and returns the builder for its default connection.
		/// </summary>
		/// <exception cref="ConfigurationErrorsException">Joob_AppConfigMissingJoobSection</exception>
		/// <exception cref="ConfigurationErrorsException">Default connection required on the <joob> element.</exception>
		/// <returns>The JoobConnectionStringBuilder using the default connection id.</returns>
		public static JoobConnectionStringBuilder GetDefaultBuilder()
		{
			var joobSection = JoobConfigurationSection.Settings;

			if (joobSection == null)
				throw new ConfigurationErrorsException(Exceptions.Resources.Joob_AppConfigMissingJoobSection);

			// A null or empty DefaultConnection is rejected here, so CreateFromConfig is never
			// reached without a name.
			if (string.IsNullOrEmpty(joobSection.DefaultConnection))
				throw new ConfigurationErrorsException(
					"Default connection required on the <joob> element.");

			return CreateFromConfig(joobSection.DefaultConnection);
		}

		public static JoobConnectionStringBuilder CreateFromConfig(String connectionId)
		{
			// A null or empty id throws ArgumentNullException.
			if (string.IsNullOrEmpty(connectionId)) throw new ArgumentNullException("connectionId");


			var connectionStrings = ConfigurationManager.ConnectionStrings.OfType<ConnectionStringSettings>();
			// The name comparison uses string ==, so it is exact and case-sensitive.
			var connectionString =
				connectionStrings.SingleOrDefault(n => n.Name == connectionId);

			if (connectionString ==null)
				throw new ConfigurationErrorsException(connectionId + " connection string is missing.");

			// Name is assigned after parsing, so a Name keyword inside the connection string
			// itself is replaced by the configuration id.
			return new JoobConnectionStringBuilder(connectionString.ConnectionString) {Name = connectionId};
		}

		/// <summary>
		/// The getter returns null when the key is absent. The setter stores an empty string for
		/// null, so after assigning null the getter returns "" rather than null. DataSource,
		/// ConfigFile and Schema follow the same pattern.
		/// </summary>
		public String Name
		{
			get
			{
				object value;
				if (TryGetValue("Name", out value)) return value as String;
				return null;
			}
			set
			{
				if (ContainsKey("Name")) Remove("Name");
				if (value == null) value = string.Empty;
				Add("Name", value);
			}
		}

		public string DataSource
		{
			get
			{
				object value;
				if (TryGetValue("DataSource", out value)) return value as String;
				return null;
			}
			set
			{
				if (ContainsKey("DataSource")) Remove("DataSource");
				if (value == null) value = string.Empty;
				Add("DataSource", value);
			}
		}

		/// <summary>
		/// Returns false when the key is missing or its text is not a boolean. The setter stores
		/// "True" or "False", which Boolean.TryParse reads back.
		/// </summary>
		public Boolean SingleUser
		{
			get
			{
				object value;
				Boolean ret = false;
				if (TryGetValue("SingleUser", out value))
				{
					if (!Boolean.TryParse(value as String, out ret)) ret = false;
				}
				return ret;
			}
			set
			{
				if (ContainsKey("SingleUser")) Remove("SingleUser");

				Add("SingleUser", value.ToString());
			}
		}

		public string ConfigFile
		{
			get
			{
				object value;
				if (TryGetValue("ConfigFile", out value)) return value as String;
				return null;
			}
			set
			{
				if (ContainsKey("ConfigFile")) Remove("ConfigFile");
				if (value == null) value = string.Empty;
				Add("ConfigFile", value);
			}
		}

		public String Schema
		{
			get
			{
				object value;
				if (TryGetValue("Schema", out value)) return value as String;
				return null;
			}
			set
			{
				if (ContainsKey("Schema")) Remove("Schema");
				if (value == null) value = string.Empty;
				Add("Schema", value);
			}
		}

		/// <summary>
		/// "RootSchemaApp" is returned only when the key is absent; assigning null stores ""
		/// instead.
		/// </summary>
		public String Application
		{
			get
			{
				object value;
				if (TryGetValue("Application", out value)) return value as String;
				return "RootSchemaApp";
			}
			set
			{
				if (ContainsKey("Application")) Remove("Application");
				if (value == null) value = string.Empty;
				Add("Application", value);
			}
		}

		/// <summary>
		/// Unlike Name, a missing key yields an empty string rather than null. Password behaves the
		/// same way.
		/// </summary>
		public String UserName
		{
			get
			{
				object value;
				var ret = string.Empty;
				if (TryGetValue("UserName", out value))
				{
					ret = value as String;
				}
				return ret;
			}
			set
			{
				if (ContainsKey("UserName")) Remove("UserName");
				if (value == null) value = string.Empty;
				Add("UserName", value);
			}
		}

		public String Password
		{
			get
			{
				object value;
				var ret = string.Empty;
				if (TryGetValue("Password", out value))
				{
					ret = value as String;
				}
				return ret;
			}
			set
			{
				if (ContainsKey("Password")) Remove("Password");
				if (value == null) value = string.Empty;
				Add("Password", value);
			}
		}

		/// <summary>
		/// A missing key means true, but a present value that does not parse means false; for
		/// example, "yes" gives false.
		/// </summary>
		public Boolean UseIntegratedSecurity
		{
			get
			{
				object value;
				Boolean ret = true;
				if (TryGetValue("IntegratedSecurity", out value))
				{
					if (!Boolean.TryParse(value as String, out ret)) ret = false;
				}
				return ret;
			}
			set
			{
				if (ContainsKey("IntegratedSecurity")) Remove("IntegratedSecurity");

				Add("IntegratedSecurity", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Defaults to 30 when the key is absent. A stored string such as "60" is parsed with the
		/// invariant culture to 60.
		/// </summary>
		public int ConnectionTimeout
		{
			get
			{
				object value;
				var ret = 30;
				if (TryGetValue("ConnectionTimeout", out value))
				{
					ret = Int32.Parse(value as String, CultureInfo.InvariantCulture);
				}
				return ret;
			}
			set
			{
				if (ContainsKey("ConnectionTimeout")) Remove("ConnectionTimeout");

				Add("ConnectionTimeout", value);
			}
		}

        internal SectionCollection AppConfigSections { get => _appConfigSections; set => _appConfigSections = value; }

        /// <summary>
        /// DataSource is checked first, so when both values are blank the error names DataSource.
        /// Whitespace-only values count as missing. When throwException is false, the method
        /// returns false instead of throwing.
        /// </summary>
        public static bool VerifyConnectionString(JoobConnectionStringBuilder connectionString, bool throwException = true)
		{
			var checkDataSource= string.IsNullOrWhiteSpace(connectionString.DataSource);
			var checkConfigFile=string.IsNullOrWhiteSpace(connectionString.ConfigFile);

			if (checkDataSource)
			{
				if (throwException)
					throw new ArgumentNullException("DataSource", string.Format("Connection String '{0}' badly configured", connectionString.Name));
				else
					return false;
			}

			if (checkConfigFile)
			{
				if (throwException)
					throw new ArgumentNullException("ConfigFile", string.Format("Connection String '{0}' badly configured", connectionString.Name));
				else
					return false;
			}
			return true;
		}

		/// <summary>
		/// Only blank values are replaced, and DataSource is filled before ConfigFile is derived
		/// from it. For example, DataSource "D:\db" gives ConfigFile "D:\db\jade.ini".
		/// </summary>
		public static void DefaultMissingValues(JoobConnectionStringBuilder connectionString) 
		{ 
			if (string.IsNullOrWhiteSpace(connectionString.DataSource))
			{
				var CommonApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				// Yields e.g. "C:\ProgramData\SelroVel\Main\system" for a connection named Main; a
				// null Name leaves that segment empty.
				connectionString.DataSource = string.Format(@"{0}\SelroVel\{1}\system", CommonApplicationDataPath, connectionString.Name);
			}

			if (string.IsNullOrWhiteSpace(connectionString.ConfigFile))
				connectionString.ConfigFile = connectionString.DataSource + @"\jade.ini";
		}

		/// <summary>
		/// Forwards to the public Application property, including its "RootSchemaApp" default.
		/// </summary>
		string IJoobConnectionStringBuilder.Application => Application;
	}
#pragma warning restore 1591
}
