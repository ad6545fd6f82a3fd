/*
 * Gives every object an Inject() call that passes it on to PropertyInjector.
 */
using CakewalkIoC.Injection.Reflection;

namespace CakewalkIoC.Injection
{
	public static class IoCExtentions
	{
		public static void Inject(this object target)
		{
			PropertyInjector.Inject(target);
		}
	}
}
