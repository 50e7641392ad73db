/*
 * Marks a service whose ILoger can be read and replaced.
 */
using ValvoLin.Utilities.Logers;

namespace ValvoLin.Utilities.Services
{
	public interface IServiceWithLoger
	{
		ILoger Loger { get; set; }
	}
}
