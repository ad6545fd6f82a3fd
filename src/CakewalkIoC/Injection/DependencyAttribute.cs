using System;

namespace CakewalkIoC.Injection
{
	/// <summary>
	/// Marks a property, public or not, that Inject fills with the container's instance of its type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DependencyAttribute : Attribute
	{
	}
}
