// Stand-in for the iikoFront host: an in-memory IOperationService for the tests and the example.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Print;

namespace Resto.Front.Api;

public class FrontHost : IOperationService
{
    private readonly List<IChequeTaskProcessor> _processors = new();

    public List<IOrder> Orders { get; } = new();
    public IPrinterRef ReceiptPrinter { get; set; } = new Printer("Receipt");
    public IPrinterRef BillPrinter { get; set; } = new Printer("Bill");
    public IPrinterRef DocumentPrinter { get; set; } = new Printer("Document");
    public IPrinterRef ReportPrinter { get; set; } = new Printer("Report");
    public List<(IPrinterRef Printer, Document Document)> Printed { get; } = new();

    /// <summary>
    /// Always gives this fixed restaurant, unlike iikoFront, which gives the restaurant the
    /// terminal is set up for.
    /// </summary>
    public IRestaurant GetHostRestaurant() => new Restaurant("Dejavoo Diner", "1 Main Street");

    public IOrder TryGetOrderById(Guid orderId) => Orders.FirstOrDefault(order => order.Id == orderId);

    /// <summary>
    /// Gives session 1 for any register, whereas iikoFront looks up the session open on that
    /// register.
    /// </summary>
    public ICafeSession TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister) => new CafeSession(1);

    public IPrinterRef TryGetReceiptChequePrinter(bool checkIsConfigured) => ReceiptPrinter;

    public IPrinterRef TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured) => BillPrinter;

    public IPrinterRef TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured) => DocumentPrinter;

    public IPrinterRef GetReportPrinter() => ReportPrinter;

    public void Print(IPrinterRef printer, Document document, bool checkIsCompleted)
    {
        Printed.Add((printer, document));
        Console.WriteLine($"--- {printer} ---{Environment.NewLine}{document.Markup}");
    }

    public IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor)
    {
        _processors.Add(processor);
        return new Registration(() => _processors.Remove(processor));
    }

    public List<BeforeDoCheckActionResult> PrintCheque(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions)
    {
        return _processors.Select(processor => processor.BeforeDoCheckAction(chequeTask, device, chequeExtensions)).ToList();
    }

    private record Registration(Action Unregister) : IDisposable
    {
        public void Dispose() => Unregister();
    }
}
