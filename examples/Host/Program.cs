/*
 * Runs the plugin end to end against the in-memory FrontHost. It records two Dejavoo card payments
 * on order 42 and prints a receipt for each. It then runs a 35 cheque through the host, so the
 * registered plugin returns footer documents, which are written to the console.
 */
using Plugin.App;
using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

var host = new FrontHost();
var order = new Order(Guid.NewGuid(), 42, new User("Anna"), new List<IPaymentItem> { new PaymentItem(Guid.NewGuid(), new PaymentType("Tips"), 5m) });
host.Orders.Add(order);
PluginContext.Operations = host;

using var plugin = new DejavooPlugin();
foreach (var (amount, authCode) in new[] { (20m, "031455"), (15m, "031456") })
{
    var payment = new PaymentItem(Guid.NewGuid(), new PaymentType("Dejavoo"), amount);
    var payData = new DejavooPayData { CardType = "VISA", Last4 = "4242", EntryType = "Chip", AuthCode = authCode, ReferenceId = $"REF{authCode}", Amount = amount };
    plugin.FooterStorageService.AddPaymentInfo(order.Id, payment, payData);
    plugin.PrintService.TryPrintPaymentReceipt(order, payment, payData);
}

var cheque = new ChequeTask(order.Id, order.Number, DateTime.Now, "Bob", 35m, new() { new("VISA", 35m) }, new());
foreach (var result in host.PrintCheque(cheque, new CashRegister("Front 1", "SN-001"), new(new(), new())))
{
    foreach (var document in result.AfterCheque)
        Console.WriteLine($"--- Cheque footer ---{Environment.NewLine}{document.Markup}");
}
