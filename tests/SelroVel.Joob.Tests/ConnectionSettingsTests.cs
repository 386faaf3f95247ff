/*
 * Checks how connection settings are read: from a connection string, with unset keys falling back
 * to defaults; from the default entry of the configuration section and its ini file; and how
 * missing settings are reported, either by an exception or by a false result.
 */
using System;
using System.Configuration;
using SelroVel.Joob.Client;
using SelroVel.Joob.Configuration;
using Xunit;

namespace SelroVel.Joob.Tests
{
    public class ConnectionSettingsTests
    {
        [Fact]
        public void ReadsSettingsFromConnectionString()
        {
            var builder = new JoobConnectionStringBuilder("DataSource=/srv/joob/system;ConfigFile=/srv/joob/system/jade.ini;UserName=clerk;SingleUser=true");

            Assert.Equal("/srv/joob/system", builder.DataSource);
            Assert.Equal("/srv/joob/system/jade.ini", builder.ConfigFile);
            Assert.Equal("clerk", builder.UserName);
            Assert.True(builder.SingleUser);
            // Application and ConnectionTimeout are absent from the string, so these values are
            // the builder's defaults.
            Assert.Equal("RootSchemaApp", builder.Application);
            Assert.Equal(30, builder.ConnectionTimeout);
            Assert.True(JoobConnectionStringBuilder.VerifyConnectionString(builder));
        }

        [Fact]
        public void ReadsDefaultConnectionFromJoobSectionOfConfigFile()
        {
            var builder = JoobConnectionStringBuilder.GetDefaultBuilder();

            Assert.Equal("main", builder.Name);
            Assert.Equal("/srv/joob/system", builder.DataSource);
            Assert.Equal("Sales", builder.Schema);
            Assert.Equal("localhost:6005", JoobConfigurationSection.GetIniValue("JadeClient", "ServerNodeSpecifications"));
            Assert.Equal(4, JoobConfigurationSection.GetDefaultPoolSize());
        }

        [Fact]
        public void MissingSettingsAreReported()
        {
            var noConfigFile = new JoobConnectionStringBuilder("Name=a;DataSource=/srv");

            Assert.Equal("ConfigFile", Assert.Throws<ArgumentNullException>(() => JoobConnectionStringBuilder.VerifyConnectionString(noConfigFile)).ParamName);
            // Passing false as the second argument turns the missing-setting exception into a
            // false return.
            Assert.False(JoobConnectionStringBuilder.VerifyConnectionString(noConfigFile, false));
            // A name with no matching configured connection raises a configuration error.
            Assert.Throws<ConfigurationErrorsException>(() => JoobConnectionStringBuilder.CreateFromConfig("unknown"));
        }
    }
}
