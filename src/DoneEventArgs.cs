/*
 * Carries whether a finished AI action succeeded; interrupted actions report false.
 */
using System;

public class DoneEventArgs : EventArgs
{
    private bool success;

    public DoneEventArgs(bool success)
    {
        this.success = success;
    }

    public bool Success
    {
        get { return success; }
    }
}
