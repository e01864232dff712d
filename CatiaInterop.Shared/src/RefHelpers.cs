/*
 * Wraps late-bound Type.InvokeMember calls that read and write properties and call methods by
 * name, as used with COM objects that have no typed wrappers. The CallOut variants pass argument
 * arrays filled with nulls and hand the array back to the caller.
 */
namespace CatiaInterop.Shared;

#nullable enable

using System;
using System.Linq;
using System.Reflection;

public static class RefHelpers
{
    public static object? Get(object obj, string name) => obj.GetType().InvokeMember(name, BindingFlags.GetProperty, null, obj, null);

    public static void Set(object obj, string name, object? value) => obj.GetType().InvokeMember(name, BindingFlags.SetProperty, null, obj, [value]);

    public static object? Call(object obj, string name, params object?[] args) => obj.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, obj, args);

    public static object?[] CallOut(object obj, string name, int outArraySize)
    {
        // The call receives outArraySize + 1 null arguments; for example, 2 gives a three-element
        // array.
        var outlist = new object?[outArraySize + 1];
        _ = obj.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.IgnoreReturn | BindingFlags.OptionalParamBinding | BindingFlags.InvokeMethod, null, obj, outlist);
        return outlist;
    }

    public static object? CallOut(object obj, string name, object[]? args, params int[] outParameterIndexes)
    {
        var outlist = args ?? [null];
        var rest = obj.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.IgnoreReturn | BindingFlags.OptionalParamBinding | BindingFlags.InvokeMethod, null, obj, outlist);
        if (outParameterIndexes.Length > 0)
        {
            // The array is cut or padded to the last listed index plus two, and the call's return
            // goes in the last slot. For example, two args with indexes [1] give length 3, with
            // element 2 holding the return.
            Array.Resize(ref outlist, outParameterIndexes[^1] + 2);
            outlist[^1] = rest;
        }
        else
        {
            // With no indexes, only the first argument is kept, followed by the return value.
            Array.Resize(ref outlist, 2);
            outlist[^1] = rest;
        }

        return outlist;
    }

    public static object?[] CallOutMulti(object obj, string name, int outCount)
    {
        // Unlike CallOut, exactly outCount nulls are passed and no return slot is added.
        var objArray = Enumerable.Repeat<object?>(null, outCount).ToArray();
        _ = obj.GetType().InvokeMember(name, BindingFlags.Public | BindingFlags.IgnoreReturn | BindingFlags.OptionalParamBinding | BindingFlags.InvokeMethod, null, obj, objArray);
        return objArray;
    }
}
