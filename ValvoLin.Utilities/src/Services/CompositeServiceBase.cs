using System.Collections.Generic;

namespace ValvoLin.Utilities.Services
{
	/// <summary>
	/// A service made of a master (the source of truth, e.g. remote) and slaves (e.g. local
	/// caches) that receive copies of what the master returns while SyncMasterWithSlaves is set.
	/// </summary>
	public abstract class CompositeServiceBase<T> : ServiceBase where T : IService
	{
		public T MasterService
		{
			get;
			private set;
		}

		public List<T> SlaveServices
		{
			get;
			private set;
		}

		public bool SyncMasterWithSlaves
		{
			get;
			set;
		}

		public override bool IsOnline
		{
			get
			{
				return MasterService.IsOnline;
			}
		}

		protected CompositeServiceBase(T master, params T[] slaves)
		{
			MasterService = master;
			SlaveServices = new List<T>(slaves);
			SyncMasterWithSlaves = true;
		}
	}
}
