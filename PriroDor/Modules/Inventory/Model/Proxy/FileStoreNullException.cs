/*
 * Defines an exception type that carries no message or extra data.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
    public class FileStoreNullException : System.Exception
    {
        public FileStoreNullException()
        {
        }
    }
}
