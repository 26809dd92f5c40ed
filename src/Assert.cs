/*
 * Assertion helpers for the editor. Every method carries Conditional("UNITY_EDITOR"), so calls to
 * them are removed at compile time when that symbol is not defined. Throw with an object logs a
 * warning. _Throw stores a trimmed call stack and a message in the static Asserts list, which
 * grows until Clear is called. AssertInfo holds one such record and formats its top frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public class Assert
{
    [SerializeField]
    public static List<AssertInfo> Asserts = new List<AssertInfo>();
    
    [Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison)
    {        
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison, string message)
    {
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison, UnityEngine.Object obj)
    {
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Test(bool comparison, string message, UnityEngine.Object obj)
    {
    }   
     
    [Conditional("UNITY_EDITOR")]
    public static void Throw(string message)
    {
    }

    [Conditional("UNITY_EDITOR")]
    public static void Throw(string message, UnityEngine.Object obj)
    {	    
        UnityEngine.Debug.LogWarning("ASSERT: " + message, obj);
    }

    [Conditional("UNITY_EDITOR")]
    public static void Check(bool expression)
    {
    }

    [Conditional("UNITY_EDITOR")]
    public static void Check(bool comparison, string message)
    {
    }
    
    [Conditional("UNITY_EDITOR")]
    private static void _Throw(string message)
    {
        var stackTrace = new StackTrace(true);
        List<StackFrame> frames = stackTrace.GetFrames().ToList();
        // Frame 0 is _Throw itself. Any leading Check frames are then dropped, so the first frame
        // left is the code that asserted.
        frames.RemoveAt(0);
        while (frames[0].GetMethod().Name == "Check")
            frames.RemoveAt(0);
        Asserts.Add(new AssertInfo(frames.ToArray(), message));
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Clear()
    {
        Asserts.Clear();
    }
}

[Serializable]
public class AssertInfo
{
    public AssertInfo(StackFrame[] callStack, string message)
    {
        CallStack = callStack;
        Message = message;
    }

    public StackFrame[] CallStack { get; set; }

    public string Message { get; set; }

    public override string ToString()
    {
        // Only the top frame is formatted: file name, a newline, then method, line number and
        // message.
        var firstFrame = CallStack[0];
        return string.Format(
            "{0}{1}(Method: {2}; Line: {3}) Message: {4}",
            firstFrame.GetFileName(),
            Environment.NewLine,
            firstFrame.GetMethod().Name,
            firstFrame.GetFileLineNumber(),
            Message
        );
    }
}
