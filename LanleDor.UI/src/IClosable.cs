/*
 * Contract for objects that can close, optionally passing a boolean result.
 */
namespace LanleDor.UI
{
    public interface IClosable
    {
        void Close();

        void Close(bool result);
    }
}
