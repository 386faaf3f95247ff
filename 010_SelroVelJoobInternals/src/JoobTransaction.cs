/*
 * Tracks a group of IDbTransaction objects that share one managed transaction on a
 * JomProcessAgent. The shared transaction is committed only when the last outstanding one commits,
 * and it is aborted as soon as any one of them rolls back. Each JoobTransaction registers itself
 * with its manager when it is constructed. It keeps its own known status so that repeated calls
 * are rejected, and forwards Commit and Rollback to the manager, which owns the shared status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals;

internal class JoobTransactionManager
{
    internal TransactionStatus Status => _status;
    /// <summary>
    /// Starts at Active, the default TransactionStatus value, and moves to Committed, Aborted or
    /// InDoubt.
    /// </summary>
    private TransactionStatus _status;

    internal JoobTransactionManager(JomProcessAgent agent)
    {
        _agent = agent;
    }

    internal int OutstandingCount => _outstanding.Count;

    internal void AddOutstanding(JoobTransaction transaction)
    {
        _outstanding.Add(transaction);
    }

    internal void Commit(JoobTransaction transaction)
    {
        // The transaction leaves the outstanding list before the status checks, so a commit tried
        // after the shared transaction has aborted or gone in doubt still drops it from the count.
        var removed = _outstanding.RemoveExisting(transaction);
        if (Status == TransactionStatus.Aborted)
        {
            throw new TransactionAbortedException();
        }
        if (Status == TransactionStatus.InDoubt)
        {
            throw new TransactionInDoubtException();
        }
        if (!removed)
        {
            throw new TransactionException("Transaction not under management.");
        }

        // Only the last commit reaches the agent: with three outstanding, the first two commits
        // only lower the count to 2 and then 1, and the third commits for real.
        if(_outstanding.Count == 0)
        {
            try
            {
                _agent.CommitManagedTransaction();
                _status = TransactionStatus.Committed;
            }
            catch
            {
                // A failed commit leaves the server outcome unknown, so any later commit throws
                // TransactionInDoubtException.
                _status = TransactionStatus.InDoubt;
                throw;
            }
        }
    }

    internal void Rollback(JoobTransaction transaction)
    {
        var removed = _outstanding.RemoveExisting(transaction);
        if (!removed)
        {
            throw new TransactionException("Transaction not under management.");
        }
        // Only the first rollback while Active aborts the shared transaction. The status is set
        // before the agent call, so it reads Aborted even if the abort call throws.
        if (Status == TransactionStatus.Active)
        {
            _status = TransactionStatus.Aborted;
            _agent.AbortManagedTransaction();
        }
    }
    private readonly JomProcessAgent _agent;
    private readonly List<JoobTransaction> _outstanding = new();
}

internal class JoobTransaction : MarshalByRefObject, IDbTransaction
{
    internal JoobTransaction(JoobTransactionManager manager)
    {
        _manager = manager;

        _manager.AddOutstanding(this);
    }

    public void Commit()
    {
        // Only a repeated Commit is rejected here; a Commit after Rollback goes on to the manager,
        // which throws TransactionAbortedException if the shared transaction was aborted.
        if (_myKnownStatus == TransactionStatus.Committed)
        {
            throw new TransactionException("Commit can only be called once.");
        }

        _myKnownStatus = TransactionStatus.Committed;

        _manager.Commit(this);
    }


    public IDbConnection Connection => throw new NotSupportedException();

    public System.Data.IsolationLevel IsolationLevel => System.Data.IsolationLevel.Serializable;

    public void Rollback()
    {
        if (_myKnownStatus == TransactionStatus.Aborted)
        {
            throw new TransactionException("Abort has already been called.");
        }

        if (_myKnownStatus == TransactionStatus.Committed)
        {
            throw new TransactionException("Commit has already been called.");
        }

        _myKnownStatus = TransactionStatus.Aborted;

        _manager.Rollback(this);
    }

    /// <summary>
    /// Does nothing once Commit or Rollback has run on this object.
    /// </summary>
    public void DoDispose()
    {
        // Dispose can be called multiple times.
        // Transaction status is unknown, so roll it back.
        if (_myKnownStatus == TransactionStatus.Active)
        {
            using(var log = new JomMsglog("joob"))
            {
                log.Info(LoggingLevel.Narrative, "Implicit transaction rollback in JoobTransaction.Dispose() method");
            }
            _myKnownStatus = TransactionStatus.Aborted;

            _manager.Rollback(this);
        }
    }

    public void Dispose()
    {
        try
        {
            DoDispose();
        }
        finally
        {
            // SuppressFinalize runs even if the rollback throws, so the finalizer never repeats
            // it.
            GC.SuppressFinalize(this);
        }
    }

    ~JoobTransaction()
    {
        // Dispose was not called, but the object is being
        // destroyed so roll back the transaction.
        DoDispose();
    }

    private readonly JoobTransactionManager _manager;
    private TransactionStatus _myKnownStatus;
}
