/*
 * Checks the print service and footer storage against the in-memory FrontHost, wired the way the
 * plugin wires them with one shared cache, and then checks the loaded plugin itself through the
 * host's cheque hook. xUnit builds a new instance for every test, so each test starts with a fresh
 * host, order 7 carrying a 5 Tips donation, and empty storage. Assertions read the XML markup the
 * host recorded in Printed, in print order.
 */
using Clients.Dejavoo.Models;
using LazyCache;
using Plugin.App.Models;
using Plugin.App.Services.Dejavoo;
using Resto.Front.Api;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Serilog.Core;
using Xunit;

namespace Plugin.App.Tests;

public class PluginTests
{
    private readonly FrontHost _host = new();
    private readonly Order _order = new(Guid.NewGuid(), 7, new User("Anna"), new List<IPaymentItem> { new PaymentItem(Guid.NewGuid(), new PaymentType("Tips"), 5m) });
    private readonly CashRegister _device = new("Front", "SN1");
    private readonly ReceiptFooterStorageService _storage;
    private readonly PrintService _printService;

    public PluginTests()
    {
        _host.Orders.Add(_order);
        var cache = new CachingService();
        _storage = new(Logger.None, cache, _host);
        _printService = new(Logger.None, cache, _host, _storage);
    }

    private static DejavooPayData Data(decimal amount, decimal tip = 0) =>
        new() { CardType = "VISA", Last4 = "1234", EntryType = "Chip", AuthCode = $"AUTH{amount}", ReferenceId = "REF", Amount = amount, TipAmount = tip };

    /// <summary>
    /// A cheque for order 7 with a ResultSum of 30, split into 10 card and 20 cash; orderId lets a
    /// test point it at an unknown order.
    /// </summary>
    private ChequeTask Cheque(Guid orderId) =>
        new(orderId, _order.Number, DateTime.Now, "Bob", 30m, new() { new("VISA", 10m) }, new() { new("Cash", 20m) });

    /// <summary>
    /// Stores the payment before printing its receipt, the same order the example host uses, so the
    /// print service sees every payment made so far.
    /// </summary>
    private PaymentItem Pay(decimal amount, decimal tip = 0)
    {
        var payment = new PaymentItem(Guid.NewGuid(), new PaymentType("Dejavoo"), amount);
        var data = Data(amount, tip);
        _storage.AddPaymentInfo(_order.Id, payment, data);
        _printService.TryPrintPaymentReceipt(_order, payment, data);
        return payment;
    }

    /// <summary>
    /// Single throws unless GetOrderReceipt returns exactly one document, so each footer check also
    /// asserts that.
    /// </summary>
    private string Footer(IOrder order) => _printService.GetOrderReceipt(order).AfterCheque.Single().Markup.ToString();

    private string Printed(int index) => _host.Printed[index].Document.Markup.ToString();

    [Fact]
    public void SecondPaymentPrintsCustomerThenMerchantCopy()
    {
        Pay(10);
        Assert.Empty(_host.Printed);

        Pay(20, 3);
        Assert.All(_host.Printed, printed => Assert.Same(_host.ReceiptPrinter, printed.Printer));
        Assert.Equal(2, _host.Printed.Count);
        Assert.Contains("CUSTOMER COPY", Printed(0));
        Assert.Contains("MERCHANT COPY", Printed(1));
        Assert.Contains("AUTH20", Printed(1));
        // The $23.00 total is Amount 20 plus TipAmount 3, from the tip branch of
        // AddTipAreaForManuallySpecifying.
        Assert.Contains("left=\"TOTAL AMT\" right=\"$23.00\"", Printed(1));
    }

    [Fact]
    public void RemovedPaymentLeavesCountAndFooter()
    {
        var first = Pay(10);
        Pay(20);
        // Removal is keyed by the payment item id, not the order id.
        _storage.RemovePaymentInfo(first.Id);

        Assert.Equal(1, _storage.CountPayments(_order.Id));
        Assert.DoesNotContain("AUTH10", Footer(_order));
        Assert.Contains("AUTH20", Footer(_order));
    }

    [Fact]
    public void FooterGivesOnePaymentWithTipAreaEachOfSeveralAndNothingForUnknownOrder()
    {
        Pay(10);
        Assert.Contains("AUTH10", Footer(_order));
        Assert.Contains("Signature", Footer(_order));

        Pay(20);
        Assert.Contains("AUTH10", Footer(_order));
        Assert.Contains("AUTH20", Footer(_order));
        Assert.DoesNotContain("Signature", Footer(_order));

        // A copy of the order with a new id is not in the host, and its footer is just an empty
        // left element.
        Assert.Equal("<left />", Footer(_order with { Id = Guid.NewGuid() }));
    }

    [Fact]
    public void CopyOrderReceiptPrintsTipsAndTotalOrNothingWithoutExtensions()
    {
        Pay(10);
        _printService.TryPrintCopyOrderReceipt(Cheque(_order.Id), _device, null);
        Assert.Empty(_host.Printed);

        _printService.TryPrintCopyOrderReceipt(Cheque(_order.Id), _device, new(new(), new()));
        Assert.Contains("MERCHANT COPY", Printed(0));
        // The expected $5.00 tip equals the order's 5 Tips donation, and $35.00 is the cheque's 30
        // ResultSum plus that tip.
        Assert.Contains("left=\"TIP AMT\" right=\"$5.00\"", Printed(0));
        Assert.Contains("left=\"TOTAL AMT\" right=\"$35.00\"", Printed(0));
        Assert.Contains("AUTH10", Printed(0));
    }

    [Fact]
    public void SlipsGoToFirstPrinterThereIs()
    {
        // The printers are saved before being cleared so the expected list can be compared by
        // reference. Each null moves the next slip one printer further along: receipt, bill,
        // document, report.
        var (bill, document, report) = (_host.BillPrinter, _host.DocumentPrinter, _host.ReportPrinter);
        _host.ReceiptPrinter = null;
        _printService.PrintInfo("Terminal offline");
        _host.BillPrinter = null;
        _printService.PrintInfo("Terminal offline");
        _host.DocumentPrinter = null;
        _printService.PrintResponseData(new() { StatusCode = "0000", Message = "Approved", ReferenceId = "R1", AuthCode = "A1", Amount = 12.5m }, "Sale");

        Assert.Equal(new[] { bill, document, report }, _host.Printed.Select(printed => printed.Printer));
        Assert.Contains("Terminal offline", Printed(0));
        Assert.DoesNotContain("Status code", Printed(0));
        Assert.Contains("Sale", Printed(2));
        Assert.Contains("left=\"Message:\" right=\"Approved\"", Printed(2));
        // 12.5m is formatted with F2 as $12.50.
        Assert.Contains("right=\"$12.50\"", Printed(2));
    }

    [Fact]
    public void LoadedPluginPrintsMerchantCopyAndReturnsFooterBeforeCheque()
    {
        // The plugin constructor reads this static, so it must point at this host first; the
        // static is shared across tests.
        PluginContext.Operations = _host;
        using (var plugin = new DejavooPlugin())
        {
            plugin.FooterStorageService.AddPaymentInfo(_order.Id, new PaymentItem(Guid.NewGuid(), new PaymentType("Dejavoo"), 10m), Data(10));

            // PrintCheque runs the plugin's BeforeDoCheckAction, the only processor registered on
            // this host.
            var footer = _host.PrintCheque(Cheque(_order.Id), _device, new(new(), new())).Single().AfterCheque.Single();
            Assert.Contains("AUTH10", footer.Markup.ToString());
            Assert.Contains("MERCHANT COPY", Printed(0));
            Assert.Empty(_host.PrintCheque(Cheque(Guid.NewGuid()), _device, new(new(), new())).Single().AfterCheque);
        }

        // After Dispose the registration is removed, so the host has no processor and returns no
        // results.
        Assert.Empty(_host.PrintCheque(Cheque(_order.Id), _device, new(new(), new())));
    }
}
