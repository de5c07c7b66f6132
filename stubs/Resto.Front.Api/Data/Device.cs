// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
using System.Collections.Generic;
using Resto.Front.Api.Data.Print;

namespace Resto.Front.Api.Data.Device;

public interface ICashRegisterInfo
{
    string FriendlyName { get; }
    string SerialNumber { get; }
}

public interface ICafeSession
{
    int Number { get; }
}

public interface IPrinterRef
{
}

public record CashRegister(string FriendlyName, string SerialNumber) : ICashRegisterInfo;

public record CafeSession(int Number) : ICafeSession;

public record Printer(string Name) : IPrinterRef;

public record CashRegisterChequeExtensions(List<Document> BeforeCheque, List<Document> AfterCheque);

public class BeforeDoCheckActionResult
{
    public List<Document> AfterCheque { get; set; } = new();
}
