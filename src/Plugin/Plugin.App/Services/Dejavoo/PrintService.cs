/*
 * Builds receipt layouts as XElement trees and sends them to a printer found through the operation
 * service. Payment-record counts from the footer storage service decide whether card-payment slips
 * print, and the same records supply the footer added to order receipts and their copies. Customer
 * and merchant slips share one builder that wraps the payment data between a header callback and a
 * trailing callback. Every print goes through one helper that tries several printers in a fixed
 * order and logs failures instead of throwing.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using LazyCache;
using Clients.Dejavoo.Models;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Serilog;

namespace Plugin.App.Services.Dejavoo;

public class PrintService : IPrintService
{
    private readonly ILogger _logger;
    private readonly IAppCache _cache;
    private readonly IOperationService _operationService;
    private readonly IReceiptFooterStorageService _footerStorageService;

    public PrintService(
        ILogger logger,
        IAppCache cache,
        IOperationService operationService,
        IReceiptFooterStorageService footerStorageService)
    {
        _logger = logger;
        _cache = cache;
        _operationService = operationService;
        _footerStorageService = footerStorageService;
    }

    /// <summary>
    /// Prints nothing when the order has zero or one recorded payment. With two or more, it prints
    /// the customer copy and then the merchant copy of this payment. Any exception, including a
    /// failed count lookup, is logged and not rethrown.
    /// </summary>
    public void TryPrintPaymentReceipt(IOrder order, IPaymentItem payment, DejavooPayData payData)
    {
        try
        {
            var count = _footerStorageService.CountPayments(order.Id);
            
            switch (count)
            {
                case 0:
                    return;
                case 1:
                    return;
                default:
                    PrintPaymentReceiptForCustomer(order, payment, payData);
                    PrintPaymentReceiptForMerchant(order, payment, payData);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "[{ModuleName}][{MethodName}]: {ErrorMessage}", nameof(PrintService), nameof(TryPrintPaymentReceipt), ex.Message);
        }
    }

    /// <summary>
    /// The header callback adds the restaurant data and a large centred "MERCHANT COPY" title ahead
    /// of the payment data. The trailing callback adds the tip area after it.
    /// </summary>
    public void PrintPaymentReceiptForMerchant(IOrder order, IPaymentItem payment, DejavooPayData payData)
    {
        PrintPaymentReceipt(order, payment, payData,
            (data, element) =>
            {
                ReceiptHelpers.AddRestaurantData(element, _operationService);
                element.Add(new XElement("center", new XElement("f2", "Merchant Copy".ToUpper())));
            },
            (data, element) =>
            {
                ReceiptHelpers.AddTipAreaForManuallySpecifying(element, data);
            });
    }

    /// <summary>
    /// Matches the merchant slip except for the "CUSTOMER COPY" title.
    /// </summary>
    public void PrintPaymentReceiptForCustomer(IOrder order, IPaymentItem payment, DejavooPayData payData)
    {
        PrintPaymentReceipt(order, payment, payData,
            (data, element) =>
            {
                ReceiptHelpers.AddRestaurantData(element, _operationService);
                element.Add(new XElement("center", new XElement("f2", "Customer Copy".ToUpper())));
            }, 
            (data, element) =>
            {
                ReceiptHelpers.AddTipAreaForManuallySpecifying(element, data);
            });
    }

    /// <summary>
    /// Rebuilds a merchant copy of an order receipt from the cheque task. It adds any BeforeCheque
    /// documents, the terminal and shift details, donation and payment lines, the totals and the
    /// stored payment footer, then any AfterCheque documents. Null arguments throw inside the try,
    /// so they are only logged and nothing prints.
    /// </summary>
    public void TryPrintCopyOrderReceipt(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions)
    {
        try
        {
            if (chequeTask is null)
                throw new ArgumentNullException(nameof(chequeTask));

            if (device is null)
                throw new ArgumentNullException(nameof(device));
            
            if (chequeExtensions is null)
                throw new ArgumentNullException(nameof(chequeExtensions));
            
            var element = new XElement("left");

            // Either lookup may return null. The lines below use null-conditional access, so a
            // missing shift or waiter leaves that field blank, such as "Till shift:".
            var session = _operationService.TryGetCafeSessionByCashRegister(device);
            var order = _operationService.TryGetOrderById(chequeTask.OrderId);

            ReceiptHelpers.AddRestaurantData(element, _operationService);

            // Each extension document is preceded by an np element, in the same order used for
            // AfterCheque further down.
            foreach (var document in chequeExtensions.BeforeCheque)
            {
                element.Add(new XElement("np"));
                element.Add(document.Markup);
            }
            
            element.Add(new XElement("left", "Current terminal: " + device.FriendlyName));
            element.Add(new XElement("pair",
                new XAttribute("left", "Cash register: " + device.SerialNumber),
                new XAttribute("right", $"Till shift:{session?.Number}")));

            element.Add(new XElement("pair",
                new XAttribute("left", "Date:"),
                new XAttribute("right", $"{chequeTask.OperationTime:d} {chequeTask.OperationTime:hh:mm tt}")));

            element.Add(new XElement("pair",
                new XAttribute("left", $"Cashier: {chequeTask.CashierName}"),
                new XAttribute("right", $"Waiter: {order?.Waiter?.Name}")));

            element.Add(new XElement("center", new XElement("f2", "Merchant Copy".ToUpper())));
            element.Add(new XElement("center", new XElement("f2", $"Check #{chequeTask.OrderNumber}".ToUpper())));

            element.Add(new XElement("line"));

            // Groups donations by payment type name, with one line per type. For example, two
            // "Tip" donations of 1.50 and 2.00 give one line, "$3.50". A null order or donation
            // list falls back to an empty sequence. This query is deferred, so it is evaluated
            // again when tipAmount is summed.
            var donations = order?.Donations?.GroupBy(item => item.Type.Name) ?? Enumerable.Empty<IGrouping<string, IPaymentItem>>();
            foreach (var donation in donations)
            {
                element.Add(new XElement("pair",
                    new XAttribute("left", donation.Key ?? ""), 
                    new XAttribute("right", $"${donation.Sum(item => item.Sum):F2}")));
            }

            foreach (var payment in chequeTask.CardPayments)
            {
                element.Add(new XElement("pair",
                    new XAttribute("left", payment.Name ?? ""), 
                    new XAttribute("right", $"${payment.Sum:F2}")));
            }
            
            foreach (var payment in chequeTask.CashPayments)
            {
                element.Add(new XElement("pair",
                    new XAttribute("left", payment.Name ?? ""), 
                    new XAttribute("right", $"${payment.Sum:F2}")));
            }

            element.Add(new XElement("line"));

            // The tip total is added to the cheque's ResultSum. For example, 20.00 + 3.50 prints
            // TOTAL AMT "$23.50".
            var tipAmount = donations.Sum(donation => donation.Sum(item => item.Sum));
            element.Add(new XElement("pair",
                new XAttribute("left", "TIP AMT"),
                new XAttribute("right", $"${tipAmount:F2}")));
            element.Add(new XElement("pair",
                new XAttribute("left", "TOTAL AMT"),
                new XAttribute("right", $"${chequeTask.ResultSum + tipAmount:F2}")));

            // The footer sits between the totals and the AfterCheque documents. It adds nothing if
            // the order is not found or has no recorded payments.
            _footerStorageService.TryAddReceiptFooterToElement(chequeTask.OrderId, element);

            foreach (var document in chequeExtensions.AfterCheque)
            {
                element.Add(new XElement("np"));
                element.Add(document.Markup);
            }

            // TryPrint catches its own errors, so the outer catch only covers building the layout.
            TryPrint(new Document { Markup = element });
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "[{ModuleName}][{MethodName}]: {ErrorMessage}", nameof(PrintService), nameof(TryPrintCopyOrderReceipt), ex.Message);
        }
    }

    /// <summary>
    /// Returns the stored payment footer as one AfterCheque document. It prints nothing itself. If
    /// the storage service adds nothing, the document is an empty "left" element.
    /// </summary>
    public BeforeDoCheckActionResult GetOrderReceipt(IOrder order)
    {
        var element = new XElement("left");
           
        _footerStorageService.TryAddReceiptFooterToElement(order.Id, element);

        var result = new BeforeDoCheckActionResult
        {
            AfterCheque = new()
            {
                new Document { Markup = element },
            }
        };

        return result;
    }

    public void PrintResponseData(ResponseData responseData, string description)
    {
        var element = new XElement("left");
        ReceiptHelpers.AddResponseData(element, responseData, description, _operationService);
        var document = new Document { Markup = element };
        TryPrint(document);
    }

    public void PrintInfo(string description)
    {
        var element = new XElement("left");
        // Passes no response data, so only the description is given to the helper.
        ReceiptHelpers.AddResponseData(element, null, description, _operationService);
        var document = new Document { Markup = element };
        TryPrint(document);
    }

    /// <summary>
    /// Order of content: header callback, then the order's payment data, then the trailing
    /// callback. Either callback may be null and is then skipped.
    /// </summary>
    private void PrintPaymentReceipt(IOrder order, IPaymentItem payment, DejavooPayData payData, Action<DejavooPayData, XElement> beforeGenerator = null, Action<DejavooPayData , XElement> afterGenerator = null)
    {
        var element = new XElement("left");

        beforeGenerator?.Invoke(payData, element);

        ReceiptHelpers.AddPaymentData(element, order, payData);

        afterGenerator?.Invoke(payData, element);

        var document = new Document { Markup = element };

        TryPrint(document);
    }
    
    /// <summary>
    /// Tries the receipt cheque printer, then the bill printer, then the document printer, and
    /// finally the report printer, using the first one that is not null. A failure while choosing
    /// or printing is logged with its message only.
    /// </summary>
    private void TryPrint(Document document)
    {
        try
        {
            var printerRef = _operationService.TryGetReceiptChequePrinter(false);

            if (printerRef is null)
                printerRef = _operationService.TryGetBillPrinter(null, false);

            if (printerRef is null)
                printerRef = _operationService.TryGetDocumentPrinter(null, false);

            if (printerRef is null)
                printerRef = _operationService.GetReportPrinter();

            _operationService.Print(printerRef, document, false);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, ex.Message);
        }
    }
}
