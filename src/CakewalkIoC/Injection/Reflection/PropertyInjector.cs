using System;
using System.Reflection;

namespace CakewalkIoC.Injection.Reflection
{
	/// <summary>
	/// Fills the [Dependency] properties declared on the object's runtime type and its bases.
	/// </summary>
	public static class PropertyInjector
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static void Inject(object target)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
				foreach (PropertyInfo property in type.GetProperties(Declared))
					if (property.IsDefined(typeof(DependencyAttribute), false))
						property.SetValue(target, IoCContainer.Resolve(property.PropertyType), null);
		}
	}
}
