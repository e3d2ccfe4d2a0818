using System;
using System.Reflection;
using UnityEngine;
/// <summary>
/// Editor attribute whose List holds the choices offered for a string field; List stays null when
/// the named method is missing.
/// </summary>
public class StringInList : PropertyAttribute
{
    public StringInList(params string[] list)
    {
        List = list;
    }

    public StringInList(Type type, string methodName)
    {
        MethodInfo method = type.GetMethod(methodName);

        if (method != null)
        {
            // Only a public static parameterless method works here; a result that is not string[]
            // leaves List null.
            List = method.Invoke(null, null) as string[];
        }
        else
        {
            Debug.LogError("NO SUCH METHOD " + methodName + " FOR " + type);
        }
    }

    public string[] List
    {
        get; private set;
    }

    public delegate string[] GetStringList();
}
