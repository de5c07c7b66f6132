/*
 * Keeps card-payment records in memory as (order id, payment item, pay data) entries so printing
 * can count them and render them per order. Entries are added and removed by the payment flow and
 * read back by order id. The list is not keyed, so adding the same payment twice makes it count
 * twice. Footer content depends on the number of entries for the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LazyCache;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Payments;
using Serilog;

namespace Plugin.App.Services.Dejavoo;

public class ReceiptFooterStorageService : IReceiptFooterStorageService
{
    private readonly ILogger _logger;
    private readonly IAppCache _cache;
    private readonly IOperationService _operationService;
    /// <summary>
    /// Entries stay in insertion order, which is also the order they appear in a multi-payment
    /// footer.
    /// </summary>
    private readonly List<(Guid OrderId, IPaymentItem PaymentItem, DejavooPayData Data)> _values = new();

    public ReceiptFooterStorageService(
        ILogger logger,
        IAppCache cache,
        IOperationService operationService)
    {
        _logger = logger;
        _cache = cache;
        _operationService = operationService;
    }
    
    public void AddPaymentInfo(Guid orderId, IPaymentItem paymentItem, DejavooPayData payData)
    {
        _logger.Information("Added payment:{PaymentId} to order:{OrderId} info:{@Data}",
            paymentItem.Id, orderId, payData);

        _values.Add((orderId, paymentItem, payData));
    }

    public void RemovePaymentInfo(Guid paymentItemId)
    {
        _logger.Information("Removed payment:{PaymentId}",
            paymentItemId);

        // Removes every entry whose payment id matches, including duplicates. The matches are
        // copied with ToList first, because removing from the list while the Where query still
        // enumerates it would throw.
        _values.Where(item => item.PaymentItem.Id == paymentItemId).ToList().ForEach(item => _values.Remove(item));
    }
    
    public int CountPayments(Guid orderId)
    {
        return GetPayments(orderId).Count();
    }

    /// <summary>
    /// A deferred query, so each Any, Count or First call walks the list again and sees its current
    /// contents.
    /// </summary>
    public IEnumerable<(IPaymentItem paymentItem, DejavooPayData data)> GetPayments(Guid orderId)
    {
        return _values.Where(item => item.OrderId == orderId).Select(item => (item.PaymentItem, item.Data));
    }

    /// <summary>
    /// An unknown order or an order without entries adds nothing. A single entry adds a line, its
    /// payment data and the tip area, and skips all of these when its data is null. Two or more
    /// entries add each entry's payment data with no line or tip area.
    /// </summary>
    public void TryAddReceiptFooterToElement(Guid orderId, XElement element)
    {
        try
        {
            var order = _operationService.TryGetOrderById(orderId);

            if (order is null)
                return;
            
            var values = GetPayments(orderId);

            if (!values.Any())
            {
                _logger.Information("[{ModuleName}][{MethodName}] There are no payments processed by the plugin.", nameof(ReceiptFooterStorageService), nameof(TryAddReceiptFooterToElement));
                return;
            }
                
            if (values.Count() == 1)
            {
                var data = values.First().data;
                if (data is not null)
                {
                    element.Add(new XElement("line"));
                    ReceiptHelpers.AddPaymentData(element, order, data);
                    ReceiptHelpers.AddTipAreaForManuallySpecifying(element, data);
                }
                
                return;
            }
                
            foreach (var item in values)
            {
                var data = item.data;

                ReceiptHelpers.AddPaymentData(element, order, data);
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, ex.Message);
        }
    }
}
