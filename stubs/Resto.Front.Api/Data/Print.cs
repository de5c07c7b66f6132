// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
using System.Xml.Linq;

namespace Resto.Front.Api.Data.Print;

public class Document
{
    public XElement Markup { get; set; }
}
