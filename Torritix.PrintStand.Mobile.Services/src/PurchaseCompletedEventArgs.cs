/*
 * Event data holding a purchase's completion status, the purchase record and a message.
 */
using System;

namespace Torritix.PrintStand.Mobile.Services
{
    public class PurchaseCompletedEventArgs : EventArgs
    {
        public PurchaseCompletionStatus Status;
        public Domain.UserProductPurchase Purchase;
        public string Message;
    }
}
