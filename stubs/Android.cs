// Stand-in for the phone's Java bridge (not a Java runtime): a class name finds the stand-in
// class of that full name in stubs/, as the phone finds a Java class on its classpath.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;
        public AndroidJavaObject(string className) => this.className = className;
        public override string ToString() => className;
    }

    public class AndroidJavaClass
    {
        private readonly Type type;

        public AndroidJavaClass(string className) =>
            type = typeof(AndroidJavaClass).Assembly.GetType(className)
                ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);

        public T GetStatic<T>(string fieldName) => (T)type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);

        public void CallStatic(string methodName, params object[] args) =>
            type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
