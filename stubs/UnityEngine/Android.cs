// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject): on a device it
// reaches Java classes and objects of the player; here there is no Android to reach, so it only
// records each Java method called (class, method, arguments) and logs it (Debug.Log). Only the
// members src calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Each Java method called, in order: the object's class, the method, then its arguments.</summary>
        public static readonly List<object[]> calls = new List<object[]>();

        /// <summary>The Java class (a static field's object is named after its class and field, e.g.
        /// "com.unity3d.player.UnityPlayer.currentActivity").</summary>
        public readonly string javaClass;

        internal AndroidJavaObject(string javaClass) { this.javaClass = javaClass; }

        public void Call(string methodName, params object[] args)
        {
            var call = new object[args.Length + 2];
            call[0] = javaClass;
            call[1] = methodName;
            args.CopyTo(call, 2);
            calls.Add(call);
            string[] shown = Array.ConvertAll(args, a => a is string ? "\"" + a + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture));
            Debug.Log("Java call " + javaClass + "." + methodName + "(" + string.Join(", ", shown) + ")");
        }

        /// <summary>A static field of the class; only object fields are stood in for.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (!typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)))
                throw new NotSupportedException("the Android stand-in only has object fields, not " + typeof(FieldType).Name);
            return (FieldType)(object)new AndroidJavaObject(javaClass + "." + fieldName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
