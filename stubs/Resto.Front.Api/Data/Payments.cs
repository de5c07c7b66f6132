// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
using System;

namespace Resto.Front.Api.Data.Payments;

public interface IPaymentType
{
    string Name { get; }
}

public interface IPaymentItem
{
    Guid Id { get; }
    IPaymentType Type { get; }
    decimal Sum { get; }
}

public record PaymentType(string Name) : IPaymentType;

public record PaymentItem(Guid Id, IPaymentType Type, decimal Sum) : IPaymentItem;
