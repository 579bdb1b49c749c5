using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's resource loader: loads what lies under Resources, and attaches the game's scripts to
/// views by class name.
/// </summary>
public class ResourceManager
{
    private static ResourceManager _instance;

    public static ResourceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResourceManager();
            }
            return _instance;
        }
    }

    /// <summary>The resource at <paramref name="path"/> (relative to Resources, no extension), or null when there is none.</summary>
    public UnityEngine.Object LoadResource(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogError("ResourceManager.LoadResource: empty path");
            return null;
        }
        UnityEngine.Object res = Resources.Load(path);
        if (res == null)
        {
            Debug.LogError("ResourceManager.LoadResource: no resource at " + path);
            return null;
        }
        return res;
    }

    /// <summary>
    /// Adds the game's MonoBehaviour <paramref name="className"/> to <paramref name="go"/> unless it
    /// already has one, then calls its method <paramref name="methodName"/> with <paramref name="args"/>.
    /// Returns the script, or null when the class or the method is not found.
    /// </summary>
    public MonoBehaviour LoadScript(GameObject go, string className, string methodName, object[] args = null)
    {
        if (go == null)
        {
            Debug.LogError("ResourceManager.LoadScript: no object for " + className);
            return null;
        }
        Type type = FindScriptType(className);
        if (type == null)
        {
            Debug.LogError("ResourceManager.LoadScript: no script class " + className);
            return null;
        }
        MonoBehaviour script = go.GetComponent(type) as MonoBehaviour;
        if (script == null)
        {
            script = (MonoBehaviour)go.AddComponent(type);
        }
        if (string.IsNullOrEmpty(methodName))
        {
            return script;
        }

        if (args == null)
        {
            args = new object[0];
        }
        MethodInfo method = FindMethod(type, methodName, args.Length);
        if (method == null)
        {
            Debug.LogError("ResourceManager.LoadScript: " + className + " has no method " + methodName + " taking " + args.Length + " arguments");
            return script;
        }
        method.Invoke(script, ConvertArgs(method.GetParameters(), args));
        return script;
    }

    private static Type FindScriptType(string className)
    {
        Assembly game = typeof(ResourceManager).Assembly;
        Type type = game.GetType(className);
        if (type == null)
        {
            foreach (Type t in game.GetTypes())
            {
                if (t.Name == className)
                {
                    type = t;
                    break;
                }
            }
        }
        if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type) || type.IsAbstract)
        {
            return null;
        }
        return type;
    }

    private static MethodInfo FindMethod(Type type, string methodName, int argCount)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
            {
                if (m.Name == methodName && m.GetParameters().Length == argCount)
                {
                    return m;
                }
            }
        }
        return null;
    }

    /// <summary>Converts numbers and the like to the parameter types (e.g. an int for a long parameter).</summary>
    private static object[] ConvertArgs(ParameterInfo[] parameters, object[] args)
    {
        object[] converted = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type pt = parameters[i].ParameterType;
            object arg = args[i];
            if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
            {
                arg = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
            }
            converted[i] = arg;
        }
        return converted;
    }
}
