using System;
using System.Collections.Generic;
using System.Reflection;

namespace CakewalkIoC
{
	/// <summary>
	/// The composition root: one instance of each concrete type, made on first request through its
	/// public constructor, whose parameters are resolved the same way.
	/// </summary>
	public static class IoCContainer
	{
		static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
		static readonly HashSet<Type> building = new HashSet<Type>();

		public static object Resolve(Type type)
		{
			object instance;
			if (instances.TryGetValue(type, out instance))
				return instance;
			if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string))
				throw new InvalidOperationException("Cannot inject " + type + ": not a concrete class");
			if (!building.Add(type))
				throw new InvalidOperationException("Cyclic dependency on " + type);
			try
			{
				ConstructorInfo ctor = null;
				foreach (ConstructorInfo c in type.GetConstructors())
					if (ctor == null || c.GetParameters().Length > ctor.GetParameters().Length)
						ctor = c;
				if (ctor == null)
					throw new InvalidOperationException("Cannot inject " + type + ": no public constructor");
				ParameterInfo[] parameters = ctor.GetParameters();
				object[] args = new object[parameters.Length];
				for (int i = 0; i < args.Length; i++)
					args[i] = Resolve(parameters[i].ParameterType);
				instance = ctor.Invoke(args);
				instances[type] = instance;
				return instance;
			}
			finally
			{
				building.Remove(type);
			}
		}

		/// <summary>
		/// Forgets every instance: the next request builds a new world.
		/// </summary>
		public static void Reset()
		{
			instances.Clear();
		}
	}
}
