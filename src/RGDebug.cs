/*
 * Editor-only logging: the Conditional attribute strips calls, including argument evaluation, from
 * builds without UNITY_EDITOR.
 */
using System.Diagnostics;
using UnityEngine;

public class RGDebug
{
    [Conditional("UNITY_EDITOR")]
    static public void Log(string s)
    {
       UnityEngine.Debug.Log(s);
    }
}
