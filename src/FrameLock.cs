/*
 * Keeps a flag set for the span of a using block: Lock sets IsLocked, and disposing the returned
 * object clears it. No count is kept, so disposing any one of several overlapping locks clears the
 * flag.
 */
using System;
using UnityEngine;

public class FrameLock
{
    public bool IsLocked { get; private set; }

    public FrameLock()
    {
        IsLocked = false;
    }

    public LockThing Lock()
    {
        return new(this);
    }

    public class LockThing : IDisposable
    {
        private readonly FrameLock frameLock;

        public LockThing(FrameLock frameLock)
        {
            this.frameLock = frameLock;
            frameLock.IsLocked = true;
        }

        public void Dispose()
        {
            frameLock.IsLocked = false;
        }
    }
}
