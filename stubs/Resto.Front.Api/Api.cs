// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
using System;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Print;

namespace Resto.Front.Api;

public interface IOperationService
{
    IRestaurant GetHostRestaurant();
    IOrder TryGetOrderById(Guid orderId);
    ICafeSession TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister);
    IPrinterRef TryGetReceiptChequePrinter(bool checkIsConfigured);
    IPrinterRef TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured);
    IPrinterRef TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured);
    IPrinterRef GetReportPrinter();
    void Print(IPrinterRef printer, Document document, bool checkIsCompleted);
    IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor);
}

public interface IChequeTaskProcessor
{
    BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions);
}

public interface IFrontPlugin : IDisposable
{
}

public static class PluginContext
{
    public static IOperationService Operations { get; set; }
}
