// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Data.Orders;

public interface IOrder
{
    Guid Id { get; }
    int Number { get; }
    IUser Waiter { get; }
    IReadOnlyList<IPaymentItem> Donations { get; }
}

public record Order(Guid Id, int Number, IUser Waiter, IReadOnlyList<IPaymentItem> Donations) : IOrder;
