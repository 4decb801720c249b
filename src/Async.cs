/*
 * Supplies a fixed IAsyncResult that carries no state or wait handle, never reports completion,
 * yet claims it completed synchronously.
 */
using System;
using System.Threading;

public class Async : IAsyncResult
{
    object IAsyncResult.AsyncState
    {
        get { return null; }
    }

    bool IAsyncResult.IsCompleted
    {
        get { return false; }
    }

    bool IAsyncResult.CompletedSynchronously
    {
        get { return true; }
    }

    WaitHandle IAsyncResult.AsyncWaitHandle
    {
        get { return null; }
    }
}
