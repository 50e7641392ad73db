using System;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <summary>
    /// Defines the base model class that covers the saving to db and sync data to app
    /// </summary> 
   public interface ISyncableModel
    {
        /// <summary>
        /// Read and written by the sync and storage layer for every model that takes part in sync.
        /// </summary>
        bool IsDeleted { get; set; }
        DateTime DateCreated { get; set; }
        DateTime DateModified { get; set; }
    }
}
