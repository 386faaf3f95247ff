/*
 * Closes the current journal so that a fresh journal holds only this test's work, commits one new
 * customer, then reads that journal record by record from offset zero. It expects exactly three
 * records in order: begin, create and commit. The create record must be an object record whose
 * identifier text matches the customer's.
 */
using System;
using System.Collections.Generic;
using SelroVel.Joob.Client;
using Xunit;

namespace SelroVel.Joob.Management.Tests
{
    public class AuditAccessTests
    {
        [Fact]
        public void TheJournalHoldsTheRecordsOfACommittedTransaction()
        {
            using (var context = new JoobContext(Sample.Connection()))
            using (var admin = new DatabaseAdmin(ClassPersistence.Transient))
            using (var audit = new AuditAccess(ClassPersistence.Transient))
            {
                // Closing first makes the number read next refer to the new, empty journal, so
                // earlier transactions from other tests do not show up in the record list.
                admin.CloseCurrentJournal();
                int journal = admin.GetCurrentJournalNumber();
                Customer customer;
                using (var tx = context.BeginTransaction())
                {
                    customer = new Customer(ClassPersistence.Persistent) { Name = "Audited" };
                    tx.Commit();
                }

                uint offset = 0;
                audit.GetJournal(admin.GetCurrentJournalDirectory(), journal, ref offset);
                var records = new List<AuditAccessRecordType>();
                while (audit.GetNextRecord(out var type, out var objectType, out _, out _, out _, out _, out string oid, out int classNumber, out _))
                {
                    records.Add(type);
                    if (type == AuditAccessRecordType.Create)
                    {
                        Assert.Equal(AuditAccessObjectType.Object, objectType);
                        Assert.Equal(customer.ObjectId.ToString(), oid);
                    }
                }
                Assert.Equal(new[] { AuditAccessRecordType.BeginTransaction, AuditAccessRecordType.Create, AuditAccessRecordType.CommitTransaction }, records.ToArray());
            }
        }
    }
}
