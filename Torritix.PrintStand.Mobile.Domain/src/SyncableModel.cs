using System;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <summary>
    /// Base model class that covers the saving to db and sync data to app
    /// </summary>
   public class SyncableModel:ISyncableModel
    {
        /// <summary>
        /// Marks a record as removed without deleting the row, so the deletion can still be synced.
        /// </summary>
        public bool IsDeleted { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateModified { get; set; }
        
    }
}
