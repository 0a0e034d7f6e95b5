/*
 * Provides static debug helpers. Calls to methods marked Conditional are removed, arguments
 * included, unless DEBUG_UTILS is defined; RunInCheckMode needs DEBUG_UTILS_CHECK_FOR_TROUBLES
 * instead. Assert, Panic and NotImplemented throw, while the other helpers log warnings, time or
 * frame stamps, caller names or call stacks. GetFullPathForObject is always compiled.
 */
using System.Diagnostics;
using UnityEngine;

public class DebugUtils
{     

    [Conditional("DEBUG_UTILS")]
    public static void Assert(bool condition, object msg = null)
    {
        if (!condition)
            throw new System.Exception("ASSERT: " + msg);
    }
  
    [Conditional("DEBUG_UTILS")]
    public static void SoftAssert(bool condition, object msg = null)
    {
        if (!condition)
            UnityEngine.Debug.LogWarning(msg);
    }

    [Conditional("DEBUG_UTILS")]
    public static void Panic(object msg = null)
    {
        throw new System.Exception("PANIC: " + msg);
    }
   
    [Conditional("DEBUG_UTILS")]
    public static void NotImplemented()
    {
        throw new System.NotImplementedException();
    }

    [Conditional("DEBUG_UTILS")]
    public static void Warrning(object msg = null)
    {
        UnityEngine.Debug.Log("WARRNING: " + msg);
    }

    [Conditional("DEBUG_UTILS")]
    public static void TimeStamp(object msg = null)
    {
        UnityEngine.Debug.Log("T: " + Time.realtimeSinceStartup + " " + msg);
    }

    [Conditional("DEBUG_UTILS")]
    public static void FrameStamp(object msg = null, object prefix = null)
    {        
        UnityEngine.Debug.Log(prefix + "F: " + Time.frameCount + " " + msg);
    }
    
    [Conditional("DEBUG_UTILS")]
    public static void Function(object msg = null)
    {
        // Frame 1 skips this method itself, so the log names its caller.
        System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1, true);
        UnityEngine.Debug.Log(frame.GetMethod().Name + " " + msg);
    }

    [Conditional("DEBUG_UTILS")]
    public static void CallStack(object msg = null, int depth = 3, object prefix = null)
    {          
        string str = string.Empty;
        // Walks frames 1 through depth, nearest caller first, and joins the names with " < "; for
        // example, depth 3 gives "A < B < C".
        for(int i = 1; i <= depth; ++i)
        {
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(i, true);
            if (frame == null)
                continue;

            if (frame.GetMethod() == null)
                continue;

            if(str.Length > 0)
            {
                str += " < ";
            }
            str += frame.GetMethod().Name;
        }

        UnityEngine.Debug.Log(prefix + "F: " + Time.frameCount + " " + str + " " + msg);
    }

    [Conditional("DEBUG_UTILS")]
    public static void RunInDebug(object obj)
    {
    }

    [Conditional("DEBUG_UTILS")]
    public static void ConditionalWarning(bool condition, object msg = null)
    {
        if(condition)
            UnityEngine.Debug.LogWarning(msg);
    }

    [Conditional("DEBUG_UTILS_CHECK_FOR_TROUBLES")]
    public static void RunInCheckMode(System.Action method)
    {
        method();
    }

    public static void Log(object msg)
    {
    }

    public static void LogError(object msg)
    {
    }

    public static void LogWarning(object msg)
    {
    }

    /// <summary>
    /// Recurses up the parent chain, where a null transform yields an empty string, so the result
    /// begins with a separator; for example, a child under a root gives "-&gt;Root-&gt;Child".
    /// </summary>
    public static string GetFullPathForObject(Transform t, string separator = "->")
    {
        if (t == null)
            return string.Empty;

        return GetFullPathForObject(t.parent, "->") + separator + t.name;
    }
}
