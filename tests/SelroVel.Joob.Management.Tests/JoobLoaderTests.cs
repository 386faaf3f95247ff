/*
 * Drives the schema loader on copies of the sample database. A good load must mention its file in
 * a status message, report 100 percent and exit with code zero. It must also merge its classes
 * into the schema file. A bad load must raise the failure event with the error's position and
 * leave the schema file unchanged. A loader with no data source must name the missing option in
 * its error event and then throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Management.Tools;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    public class JoobLoaderTests
    {
        /// <summary>
        /// Builds a loader for a copied database directory, with the config file inside that
        /// directory and progress display turned on.
        /// </summary>
        static JoobLoader Loader(string dir, string schemaFile)
        {
            return new JoobLoader
            {
                OptionDataSource = dir,
                OptionConfigFile = Path.Combine(dir, "jade.ini"),
                OptionScmFile = schemaFile,
                OptionShowProgress = true,
            };
        }

        [Fact]
        public void LoadsASchemaFileIntoTheDatabase()
        {
            string dir = Sample.CopyDatabase();
            string file = Path.Combine(dir, "Orders.jschema");
            File.WriteAllText(file, "schema SampleSchema\nclass Order 2070\nproperty number Integer\nproperty customer Customer\nclass Customer 2049\nproperty name String 60\n");
            var messages = new List<string>();
            // Starting at -1 lets the final assertion tell a reported 100 apart from no report at
            // all.
            int percent = -1;
            using (var loader = Loader(dir, file))
            {
                loader.StatusMessage += (s, e) => messages.Add(e.MessageText);
                loader.UpdatePercentage += (s, e) => percent = e.Percentage;

                loader.Start();
                Assert.True(loader.Wait(TimeSpan.FromSeconds(30)));
                // A zero timeout after the load has finished must still return true, so Wait has
                // to report completion and not only time out.
                Assert.True(loader.Wait(TimeSpan.Zero));

                Assert.Equal(0, loader.ExitCode);
                Assert.False(loader.CompletedWithErrors);
                Assert.False(loader.IsBusy);
            }
            Assert.Contains(messages, m => m.Contains("Orders.jschema"));
            Assert.Equal(100, percent);
            string schema = File.ReadAllText(Path.Combine(dir, "SampleSchema.jschema"));
            Assert.Contains("class Order 2070\nproperty number Integer\nproperty customer Customer\n", schema);
            // Customer was replaced in place: only the loaded property is left, the class is not added twice.
            Assert.Single(schema.Split('\n'), l => l.StartsWith("class Customer "));
            Assert.DoesNotContain("property city String", schema);
            Assert.Contains("class Premium 2050 Customer", schema);
        }

        [Fact]
        public void ABadLineFailsTheLoadAndLeavesTheDatabaseAlone()
        {
            string dir = Sample.CopyDatabase();
            string file = Path.Combine(dir, "Bad.jschema");
            File.WriteAllText(file, "schema SampleSchema\nclass Invoice 2071\nproperty total Money\n");
            string before = File.ReadAllText(Path.Combine(dir, "SampleSchema.jschema"));
            JoobLoader.SchemaFileFailureEventArgs failure = null;
            using (var loader = Loader(dir, file))
            {
                loader.LoadSchemaFileFailed += (s, e) => failure = e;

                Assert.True(loader.Start(TimeSpan.FromSeconds(30)));

                Assert.True(loader.CompletedWithErrors);
                Assert.NotEqual(0, loader.ExitCode);
            }
            Assert.Equal(3u, failure.ErrorLineNumber);
            Assert.Equal("Money".Length, (int)failure.ErrorLength);
            Assert.Equal(before, File.ReadAllText(Path.Combine(dir, "SampleSchema.jschema")));
        }

        [Fact]
        public void VerifyOptionsNamesTheMissingOption()
        {
            string option = null;
            // Only the schema file is set, so the error event is expected to name the missing path
            // option before VerifyOptions throws.
            using (var loader = new JoobLoader { OptionScmFile = "x.jschema" })
            {
                loader.ErrorMessage += (s, e) => option = e.OptionName;

                Assert.ThrowsAny<JoobJomException>(() => loader.VerifyOptions());
            }
            Assert.Equal("path", option);
        }
    }
}
