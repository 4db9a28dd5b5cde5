/*
 * An empty contract: it declares no members, so implementers provide nothing.
 */
namespace Cyribex.Contracts.Services.Data
{
    public interface ITaxesDataService
    {
    }
}
