namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Interface is supposed to be used instead of Dependency Injections Container
	/// In current solution I will do all injections manually to avoid tight integration and
	/// extra project set up. In a case of further migration to Dependency Injection, this interface
	/// can be a good deported place for dependency container with only know methods.
	/// </summary>
	public interface ITorritixDIContainer
	{
		/// <summary>
		/// Callers get services by type through this one method, so no container library is tied
		/// in.
		/// </summary>
		T Resolve<T> ();
	}
}
