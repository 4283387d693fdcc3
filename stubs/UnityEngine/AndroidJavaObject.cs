// Stand-in for the Unity engine's AndroidJavaObject/AndroidJavaClass (not the real engine): no Java VM here; calls are recorded in Calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // "Class.method(args)" and "Class.field" for every call and field read.
        public static List<string> Calls = new List<string>();

        readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        void Record(string member, object[] args)
        {
            Calls.Add(className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
        }

        // A Java object result is a new stand-in named after the member; anything else is default.
        static T Result<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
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

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, null);
            return Result<T>(fieldName);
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
