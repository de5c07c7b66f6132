// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.Data.Device.Tasks;

public record ChequePaymentItem(string Name, decimal Sum);

public record ChequeTask(Guid OrderId, int OrderNumber, DateTime OperationTime, string CashierName, decimal ResultSum,
    List<ChequePaymentItem> CardPayments, List<ChequePaymentItem> CashPayments);
