/*
 * Builds an ILoger for a configuration code; LogerFactory implements this.
 */
using ValvoLin.Utilities.Configuration;

namespace ValvoLin.Utilities.Logers
{
	public interface ILogerFactory
	{
		ILoger CreateLoger(string code, params MethodParameterSetting[] parameters);
	}
}
