/*
 * Throws an exception on a failed condition, only in builds defining DEBUG.
 */
using UnityEngine;
using System;

public class DebugUtils 
{
    [System.Diagnostics.Conditional("DEBUG")]
    static public void Assert(bool condition, string message)
    {
        if (!condition)
            throw new Exception(message);
    }
};
