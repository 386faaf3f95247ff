/*
 * Ties a JomProcessAgent's own database transaction to the ambient System.Transactions
 * transaction. TransactionEnlistment takes a reference on the agent and begins a transaction on
 * it, then is enlisted as a volatile participant. The transaction manager's callbacks then finish
 * the agent's transaction and release the agent. TransactionHelper maps the ambient transaction's
 * local identifier to its assigned agent, so later lookups in that transaction find the same agent
 * until the transaction completes.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Security;
using System.Transactions;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob.Client
{
    /// <summary>
    /// Each instance holds one agent reference and one agent transaction. Every callback except
    /// Prepare releases the agent through DismissAgent.
    /// </summary>
    sealed class TransactionEnlistment: ISinglePhaseNotification
    {
        JomProcessAgent Agent
        {
            [SecurityCritical]
            get;
            [SecurityCritical]
            set;
        }                   

        /// <summary>
        /// Undoes the IncrementRefCount done in the constructor, then closes the agent.
        /// </summary>
        [SecuritySafeCritical]
        private void DismissAgent()
        {
            Agent.DecrementRefCount();
            Agent.Close();
        }

        readonly IDbTransaction _transaction;

        [SecuritySafeCritical]
        public TransactionEnlistment(JomProcessAgent agent)
        {
            // The reference count is raised before the transaction begins and is lowered again in
            // DismissAgent when the enlistment finishes.
            agent.IncrementRefCount();
            _transaction = agent.BeginTransaction();
            Agent = agent;
        }

        [SecuritySafeCritical]
        void ISinglePhaseNotification.SinglePhaseCommit(SinglePhaseEnlistment singlePhaseEnlistment)
        {
            // Invoked when the system controls the transaction
            // The commit reaches the database only when no other transaction is outstanding. A
            // nonzero nesting level after it aborts the agent's managed transaction. Any failure
            // reports Aborted; the finally block always dismisses the agent.
            try
            {
                _transaction.Commit();
                if (Agent.TransactionNestingLevel != 0)
                {
                    // If for some reason there are outstanding transactions,
                    // we rollback and return.
                    Agent.AbortManagedTransaction();    
                    throw new TransactionAbortedException("Outstanding transactions found. Transaction aborted.");
                }
            }
            catch (System.Exception ex)
            {
                singlePhaseEnlistment.Aborted(ex);
                return;
            }
            finally
            {
                DismissAgent();
            }
            // Reached only when the commit and the nesting check did not throw; after Aborted, the
            // method has already returned.
            singlePhaseEnlistment.Committed();
        }

        [SecuritySafeCritical]
        void IEnlistmentNotification.Commit(Enlistment enlistment)
        {
            // The agent is dismissed and Done is reported even when the commit or the
            // nesting check throws.
            try
            {
                _transaction.Commit();
                if (Agent.TransactionNestingLevel != 0)
                {
                    // If for some reason there are outstanding transactions,
                    // we rollback and return.
                    Agent.AbortManagedTransaction();     
                    throw new TransactionAbortedException("Outstanding transactions found. Transaction aborted.");
                }
            }
            finally
            {
                DismissAgent();
                enlistment.Done();
            }
        }

        void IEnlistmentNotification.InDoubt(Enlistment enlistment)
        {
            // The agent's transaction is neither committed nor rolled back here; the agent is only
            // released.
            DismissAgent();
            enlistment.Done();
        }

        /// <summary>
        /// Votes prepared without doing any work. The agent's transaction is committed only later,
        /// in Commit.
        /// </summary>
        void IEnlistmentNotification.Prepare(PreparingEnlistment preparingEnlistment)
        {
            preparingEnlistment.Prepared();
        }

        void IEnlistmentNotification.Rollback(Enlistment enlistment)
        {
            _transaction.Rollback();
            DismissAgent();
            enlistment.Done();
        }
    }

    [SecurityCritical]
    static class TransactionHelper
    {
        /// <summary>
        /// Keyed by the ambient transaction's TransactionInformation.LocalIdentifier. An entry
        /// lives from AssignAgentForSystemTransaction until that transaction's TransactionCompleted
        /// fires.
        /// </summary>
        static readonly ConcurrentDictionary<string, JomProcessAgent> _transDict = new();

        internal static ISinglePhaseNotification EnlistInSystemTransaction(JomProcessAgent agent)
        {
            TransactionEnlistment notification = new(agent);
            // Transaction.Current must be set, because it is dereferenced without a check. Since
            // the ISinglePhaseNotification overload is used, the manager can call
            // SinglePhaseCommit instead of Prepare and Commit.
            Transaction.Current.EnlistVolatile(notification, EnlistmentOptions.None);
            return notification;
        }

        internal static bool TryGetAgentForSystemTransaction(out JomProcessAgent agent)
        {
            agent = null;

            // With no ambient transaction there is nothing to look up, so the out value stays
            // null.
            if (Transaction.Current == null)
            {
                return false;
            }

            // Lookup process agent for given transaction
            string transactionLocalId = Transaction.Current.TransactionInformation.LocalIdentifier;
            if (_transDict.TryGetValue(transactionLocalId, out agent))
            {
                return true;
            }

            return false;
        }

        internal static void AssignAgentForSystemTransaction(JomProcessAgent agent)
        {
            string transactionLocalId = Transaction.Current.TransactionInformation.LocalIdentifier;

            // The indexer replaces any agent already stored for this transaction instead of
            // failing.
            _transDict[transactionLocalId] = agent;
            Transaction.Current.TransactionCompleted += Current_TransactionCompleted;
        }

        private static void Current_TransactionCompleted(object sender, TransactionEventArgs e)
        {
                string id = e.Transaction.TransactionInformation.LocalIdentifier;
                // Unsubscribes from the transaction that completed and drops its entry. Removing
                // an identifier that is already gone does nothing.
                e.Transaction.TransactionCompleted -= Current_TransactionCompleted;
                _transDict.TryRemove(id, out _);
        }
    }
}
