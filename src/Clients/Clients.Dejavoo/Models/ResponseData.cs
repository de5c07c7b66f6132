/*
 * Terminal reply fields that PrintResponseData prints as label and value rows.
 */
namespace Clients.Dejavoo.Models;

public class ResponseData
{
    public string StatusCode { get; set; }
    public string Message { get; set; }
    public string ReferenceId { get; set; }
    public string AuthCode { get; set; }
    public decimal Amount { get; set; }
}
