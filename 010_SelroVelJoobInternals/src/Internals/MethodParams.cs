/*
 * Keeps the process agent given at construction; its explicit Dispose releases nothing.
 */
#nullable enable

using System;

namespace SelroVel.Joob.Internals.Internals;

internal class MethodParams : IDisposable
{
    private readonly JomProcessAgent _processAgent;

    public MethodParams(JomProcessAgent processAgent)
    {
        _processAgent = processAgent;
    }

    void IDisposable.Dispose()
    {
    }
}
