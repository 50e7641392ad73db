/*
 * Describes a buyable item by its id, its ProductItemType, its payment models, and its added,
 * published and modified dates.
 */
using System;
using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Domain
{
    public interface IPurchasable
    {
        string ItemId { get; }
        ProductItemType ItemType { get; }
        List<ItemPaymentModel> PaymentModels { get; }
        DateTime DateAdded { get; }
        DateTime DatePublished { get; }
        DateTime DateModified { get; }
    }
}
