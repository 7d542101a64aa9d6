/*
 * Declares no members, so implementing it requires no code.
 */
namespace Rendara.AzureStorageBase
{
    public interface IStoreFileService
    {
    }
}
