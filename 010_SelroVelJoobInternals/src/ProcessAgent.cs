/*
 * Keeps a stack of idle JomProcessAgent sessions for one node agent and one application/schema
 * pair, plus a list of the sessions handed out. The constructor fills the stack with sessions
 * created while the thread has no JOM thread context. GetAgent moves a session from the stack to
 * the active list, and ReleaseAgent moves it back. Every change to the stack happens under a lock
 * on the stack itself, and a running total counts sessions created minus sessions deleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals;

internal class ProcessAgentPoolKey
{
    internal string Application { get; set; }
    internal string Schema { get; set; }
}

[DebuggerDisplay("NodeId={_nodeAgent.NodeId}, Schema={PoolKey.Schema}, Active={ActiveAgents}, Available={Count}")]
internal class ProcessAgentPool : IDisposable
{
    public int Count { get { lock (_pool) { return _pool.Count; } } }
    public int ActiveAgents => _activeAgents.Count;
    public int TotalProcessAgentCount => _totalProcessAgents;
    internal ProcessAgentPoolKey PoolKey => _poolKey;

    public ProcessAgentPool(JomNodeAgent nodeAgent, IJoobConnectionStringBuilder userParameters, int poolSize)
    {
        _pool = new Stack<JomProcessAgent>();
        _activeAgents = new List<JomProcessAgent>();
        _poolKey = new ProcessAgentPoolKey();

        _nodeAgent = nodeAgent;
        _poolKey.Application = userParameters.Application;
        _poolKey.Schema = userParameters.Schema;

        DskHandle currentThreadContext = new();

        // Preserve the current thread context.
        var result = NativeMethods.joobClearThreadContext(out currentThreadContext);
        ExceptionHelper.CheckJomResult(result);

        // The finally block restores the saved context even when creating a session throws, and a
        // failed restore is raised in its turn.
        try
        {
            // Create our JOM Sessions with no JOM Thread Context.
            while (poolSize-- > 0)
            {
                // poolSize-- > 0 runs this poolSize times, so a size of 3 creates three sessions;
                // zero or a negative size creates none.
                CreateAgent(userParameters);
                _initialPoolSize++;
            }
        }
        finally
        {
            // Restore the thread context.
            result = NativeMethods.joobSetThreadContext(ref currentThreadContext);
            ExceptionHelper.CheckJomResult(result);
        }
    }

    public void CreateAgent(IJoobConnectionStringBuilder userParams)
    {
        lock (_pool)
        {
            JomProcessAgent agent = new(_nodeAgent, this, userParams.UserName, userParams.Password, userParams.UseIntegratedSecurity);
            _pool.Push(agent);
            ++_totalProcessAgents;
        }
    }

    public JomProcessAgent GetAgent(IJoobConnectionStringBuilder userParams)
    {
        lock (_pool)
        {
            JomProcessAgent agent = null;

            // An empty stack yields null, because no session is created here.
            if (_pool.Count > 0)
            {
                agent = _pool.Pop();
                _activeAgents.Add(agent);

                // Rehydrate the connection, if necessary.
                agent.Rehydrate(userParams.Schema, userParams.Application,
                                userParams.UserName, userParams.Password, userParams.UseIntegratedSecurity);
            }

            return agent;
        }
    }

    public void ReleaseAgent(JomProcessAgent agent)
    {
        lock (_pool)
        {
            // The agent is pushed back even if it was not in the active list, which makes it
            // available to the next GetAgent.
            _ = _activeAgents.Remove(agent);
            _pool.Push(agent);
        }
    }

    public void DeleteAgent()
    {
        lock (_pool)
        {
            if (_pool.Count == 0)
            {
                return;
            }

            JomProcessAgent agent = _pool.Pop();
            if (agent is null)
            {
                return;
            }

            agent.Dispose();
            --_totalProcessAgents;
        }
    }

    public bool ReplaceAgent(ObjectId oid)
    {
        var found = false;

        lock (_pool)
        {
            if (_pool.Count == 0)
            {
                return false;
            }

            DskObjectId processOid = (DskObjectId)oid;
            // Popped agents go onto a second stack and are pushed back in the finally block, which
            // reverses their order twice. With A on top, then a matching B, then C, the pool ends
            // as A, B', C, where B' replaces B in its old slot.
            Stack<JomProcessAgent> replaced = new(_pool.Count);

            try
            {
                // Stops at the first agent whose ProcessOid equals the given id; the agents below
                // it are never popped.
                while (_pool.Count > 0 && !found)
                {
                    JomProcessAgent agent = _pool.Pop();

                    // Find the process
                    if (agent.ProcessOid.Equals(processOid))
                    {
                        found = true;
                        // The replacement reuses the old agent's user name, password and
                        // integrated-security setting.
                        JomProcessAgent replacement = new(_nodeAgent, this, agent._userName, agent._password, agent._useIntegratedSecurity);
                        agent.Dispose();
                        agent = replacement;
                    }

                    replaced.Push(agent);
                }
            }
            finally
            {
                while (replaced.Count > 0)
                {
                    JomProcessAgent agent = replaced.Pop();
                    _pool.Push(agent);
                }
            }
        }

        return found;
    }

    public int ClearPool()
    {
        lock (_pool)
        {
            while (_pool.Count > 0)
            {
                // DeleteAgent takes the same lock again, which the monitor allows for the thread
                // already holding it. Each call disposes the top idle session until none remain.
                DeleteAgent();
            }
        }
        // Count takes the lock again and reports what is left, normally 0.
        return Count;
    }

    protected void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // Set first, so later calls return at once even if clearing fails.
        _disposed = true;

        if (disposing)
        {
            // Disposes the idle sessions, then the active ones. Any exception is swallowed, and
            // the fields are nulled in every case.
            try
            {
                _ = ClearPool();

                // Also clear all active agents.
                foreach (JomProcessAgent agent in _activeAgents)
                {
                    agent.Dispose();
                }
            }
            catch (Exception)
            {
                // ignored.
            }
            finally
            {
                _nodeAgent = null;
                _pool = null;
                _activeAgents = null;
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private JomNodeAgent _nodeAgent;
    private int _initialPoolSize;
    private Stack<JomProcessAgent> _pool;
    private List<JomProcessAgent> _activeAgents;
    private readonly ProcessAgentPoolKey _poolKey;
    private int _totalProcessAgents;
    private bool _disposed;
}
