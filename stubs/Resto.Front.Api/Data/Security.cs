// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
namespace Resto.Front.Api.Data.Security;

public interface IUser
{
    string Name { get; }
}

public record User(string Name) : IUser;
