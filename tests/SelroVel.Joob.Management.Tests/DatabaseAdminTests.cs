/*
 * Exercises journal and backup administration on the sample database. One test commits a customer,
 * records the current journal's number, directory and name, then closes the journal. It checks
 * that the number advanced by one, that the name changed and that a backup of the closed journal
 * has the same text as the original. The other test backs up every database file, expecting none
 * dropped and one file that holds the committed name in quotes.
 */
using System.IO;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    public class DatabaseAdminTests
    {
        [Fact]
        public void ClosingTheJournalStartsTheNextAndItsBackupIsACopy()
        {
            using (var context = new JoobContext(Sample.Connection()))
            using (var admin = new DatabaseAdmin(ClassPersistence.Transient))
            {
                using (var tx = context.BeginTransaction())
                {
                    new Customer(ClassPersistence.Persistent) { Name = "Journalled" };
                    tx.Commit();
                }
                // These values are read before the journal is closed because they describe the
                // journal that holds the commit, which the backup below then copies.
                int number = admin.GetCurrentJournalNumber();
                string journals = admin.GetCurrentJournalDirectory();
                string name = admin.GetCurrentJournalName();

                admin.CloseCurrentJournal();

                Assert.Equal(number + 1, admin.GetCurrentJournalNumber());
                Assert.NotEqual(name, admin.GetCurrentJournalName());
                string backup = Sample.TempDirectory();
                admin.BackupJournal(number, journals, backup, false, false, true);
                Assert.Equal(File.ReadAllText(Path.Combine(journals, name)), File.ReadAllText(Path.Combine(backup, name)));
                Assert.Equal(SDSDatabaseRole.RoleUndefined, admin.SdsGetDatabaseRole());
            }
        }

        [Fact]
        public void BackupWritesEveryDatabaseFile()
        {
            using (var context = new JoobContext(Sample.Connection()))
            using (var admin = new DatabaseAdmin(ClassPersistence.Transient))
            {
                using (var tx = context.BeginTransaction())
                {
                    new Customer(ClassPersistence.Persistent) { Name = "Backed up" };
                    tx.Commit();
                }
                string backup = Sample.TempDirectory();

                using (var dropped = admin.BackupAllDatabaseFiles(backup, true, false, false, true, false))
                    Assert.Equal(0, dropped.Count);

                // Every file in the backup directory is searched for the quoted name, since the
                // test does not fix which file stores the customer.
                Assert.Contains(Directory.GetFiles(backup), f => File.ReadAllText(f).Contains("\"Backed up\""));
            }
        }
    }
}
