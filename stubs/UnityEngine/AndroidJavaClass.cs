// Plain stand-in for Unity's bridge to Java classes: `new AndroidJavaClass(name)` finds the C# stand-in whose full
// name is that Java class name (stubs/JavaPlugins) and CallStatic calls its static method; an unknown name throws.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

	public class AndroidJavaObject : IDisposable
	{
		protected readonly Type mType;
		public AndroidJavaObject(string className, params object[] args)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((mType = a.GetType(className)) != null) return;
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
		public void CallStatic(string methodName, params object[] args) { Find(methodName, args).Invoke(null, args); }
		public void Dispose() { }

		MethodInfo Find(string name, object[] args)
		{
			foreach (MethodInfo m in mType.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name != name) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				bool ok = true;
				for (int i = 0; i < ps.Length; i++) if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) ok = false;
				if (ok) return m;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + name + " in " + mType.FullName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
