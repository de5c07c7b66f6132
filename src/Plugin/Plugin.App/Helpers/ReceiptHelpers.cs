/*
 * Builds the print markup for Dejavoo receipts and slips by appending XML elements (center, left,
 * f2, np and pair rows) to the caller's element. Each helper adds its block in a fixed order.
 * Every label and value row goes through Pair, which keeps null values away from XAttribute.
 */
using System;
using System.Xml.Linq;
using Clients.Dejavoo.Models;
using Plugin.App.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Helpers;

public static class ReceiptHelpers
{
    public static void AddRestaurantData(XElement element, IOperationService operationService)
    {
        var restaurant = operationService.GetHostRestaurant();
        element.Add(new XElement("center", new XElement("f2", restaurant.Name)));
        element.Add(new XElement("center", restaurant.Address));
    }

    public static void AddPaymentData(XElement element, IOrder order, DejavooPayData payData)
    {
        element.Add(new XElement("left", $"Check #{order.Number}"));
        // Masks the card as twelve X characters followed by Last4, e.g. XXXXXXXXXXXX4242.
        element.Add(Pair(payData.CardType, $"XXXXXXXXXXXX{payData.Last4}"));
        element.Add(Pair("Entry type:", payData.EntryType));
        element.Add(Pair("Auth code:", payData.AuthCode));
        element.Add(Pair("Reference id:", payData.ReferenceId));
        element.Add(Pair("AMOUNT", $"${payData.Amount:F2}"));
    }

    public static void AddTipAreaForManuallySpecifying(XElement element, DejavooPayData payData)
    {
        // With a tip, e.g. Amount 20 and TipAmount 3, it prints TIP AMT $3.00 and TOTAL AMT
        // $23.00; otherwise it prints blank lines and a signature line to fill in by hand.
        if (payData.TipAmount > 0)
        {
            element.Add(Pair("TIP AMT", $"${payData.TipAmount:F2}"));
            element.Add(Pair("TOTAL AMT", $"${payData.Amount + payData.TipAmount:F2}"));
            return;
        }

        element.Add(Pair("TIP AMT", "____________"));
        element.Add(Pair("TOTAL AMT", "____________"));
        element.Add(new XElement("np"));
        element.Add(new XElement("left", "X________________________"));
        element.Add(new XElement("center", "Signature"));
    }

    public static void AddResponseData(XElement element, ResponseData responseData, string description, IOperationService operationService)
    {
        var now = DateTime.Now;
        AddRestaurantData(element, operationService);
        element.Add(new XElement("center", description));
        // hh:mm tt gives a 12-hour time with the culture's AM/PM designator, e.g. 02:05 PM.
        element.Add(Pair("Date:", $"{now:d} {now:hh:mm tt}"));

        // With no response, only the restaurant, description and date are printed.
        if (responseData is null)
            return;

        element.Add(Pair("Status code:", responseData.StatusCode));
        element.Add(Pair("Message:", responseData.Message));
        element.Add(Pair("Reference id:", responseData.ReferenceId));
        element.Add(Pair("Auth code:", responseData.AuthCode));
        element.Add(Pair("AMOUNT", $"${responseData.Amount:F2}"));
    }

    private static XElement Pair(string left, string right)
    {
        // XAttribute throws on a null value, so null text becomes an empty attribute.
        return new XElement("pair", new XAttribute("left", left ?? ""), new XAttribute("right", right ?? ""));
    }
}
