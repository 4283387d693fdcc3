// Stand-in for the Unity engine's AndroidJavaObject/AndroidJavaClass (not the real engine): no Java VM here; calls are recorded in Calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // "Class.<init>(args)", "Class.method(args)" and "Class.field" for every construction, call and field read.
        public static List<string> Calls = new List<string>();

        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Record("<init>", args);
        }

        AndroidJavaObject(string className, bool silent)
        {
            this.className = className;
        }

        protected void Record(string member, object[] args)
        {
            Calls.Add(className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
        }

        // A Java object result is a new stand-in named after the member; anything else is default.
        protected static T Result<T>(string member)
        {
            return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(member, true) : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, null);
            return Result<T>(fieldName);
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
