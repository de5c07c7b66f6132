/*
 * Card payment details printed on receipts; a TipAmount above zero replaces the blank tip and
 * signature lines.
 */
namespace Plugin.App.Models;

public class DejavooPayData
{
    public string CardType { get; set; }
    public string Last4 { get; set; }
    public string EntryType { get; set; }
    public string AuthCode { get; set; }
    public string ReferenceId { get; set; }
    public decimal Amount { get; set; }
    public decimal TipAmount { get; set; }
}
