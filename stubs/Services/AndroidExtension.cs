// Stand-in for the native notification plug-in (AndroidExtension): a device
// bridge that can't be had here. It only records the calls.
using System.Collections.Generic;

public static class AndroidExtension
{
    public static readonly List<object[]> calls = new List<object[]>();

    public static void CallMethod(string method, params object[] args)
    {
        var call = new object[args.Length + 1];
        call[0] = method;
        args.CopyTo(call, 1);
        calls.Add(call);
    }
}
