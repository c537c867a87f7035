// Stand-in for Unity's Android bridge: AndroidJavaObject and AndroidJavaClass dispatch to a C#
// stand-in registered for the Java class name (Engine.RegisterJava); an unknown class or method does
// nothing and returns default, or a new opaque AndroidJavaObject where one is asked for.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly object impl;

		public AndroidJavaObject(string className, params object[] args)
		{
			Engine.java.TryGetValue(className, out impl);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, args)); }
		public T GetStatic<T>(string fieldName) { return Result<T>(null); }
		public void Dispose() { }

		object Invoke(string methodName, object[] args)
		{
			MethodInfo m = impl == null ? null : impl.GetType().GetMethod(methodName);
			return m == null ? null : m.Invoke(impl, args);
		}

		static T Result<T>(object value)
		{
			if (value == null && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(string.Empty);
			return value == null ? default(T) : (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
