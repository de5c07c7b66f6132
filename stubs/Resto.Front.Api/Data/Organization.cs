// Stand-in for iikoFront's Resto.Front.Api SDK, which no registry serves.
namespace Resto.Front.Api.Data.Organization;

public interface IRestaurant
{
    string Name { get; }
    string Address { get; }
}

public interface IRestaurantSection
{
}

public record Restaurant(string Name, string Address) : IRestaurant;
