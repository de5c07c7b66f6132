/*
 * Plugs Dejavoo card receipts into the front's cheque printing. The constructor builds a daily
 * rolling file logger, one shared cache, the footer storage and the print service that reads that
 * storage, then registers itself so the host calls BeforeDoCheckAction for each cheque. That hook
 * prints a copy of the order receipt and returns the order's footer documents. Dispose unregisters
 * before closing the logger.
 */
using System;
using System.IO;
using LazyCache;
using Plugin.App.Interfaces;
using Plugin.App.Services.Dejavoo;
using Resto.Front.Api;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Tasks;
using Serilog;
using Serilog.Core;

namespace Plugin.App;

public class DejavooPlugin : IFrontPlugin, IChequeTaskProcessor
{
    private readonly Logger _logger;
    private readonly IDisposable _registration;

    public DejavooPlugin()
    {
        var folder = Path.GetDirectoryName(typeof(DejavooPlugin).Assembly.Location);
        _logger = new LoggerConfiguration()
            .WriteTo.File(Path.Combine(folder, "Logs", "dejavoo-.log"), rollingInterval: RollingInterval.Day)
            .CreateLogger();
        var cache = new CachingService();
        FooterStorageService = new ReceiptFooterStorageService(_logger, cache, PluginContext.Operations);
        PrintService = new PrintService(_logger, cache, PluginContext.Operations, FooterStorageService);
        _registration = PluginContext.Operations.RegisterChequeTaskProcessor(this);
    }

    public IReceiptFooterStorageService FooterStorageService { get; }
    public IPrintService PrintService { get; }

    public BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions)
    {
        PrintService.TryPrintCopyOrderReceipt(chequeTask, device, chequeExtensions);
        var order = PluginContext.Operations.TryGetOrderById(chequeTask.OrderId);
        // An order the host cannot find gives a result with an empty AfterCheque list, so no
        // footer is added.
        return order is null ? new() : PrintService.GetOrderReceipt(order);
    }

    public void Dispose()
    {
        _registration.Dispose();
        _logger.Dispose();
    }
}
