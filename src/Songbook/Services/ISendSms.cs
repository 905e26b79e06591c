/*
 * One-method contract that takes an address string and a message string.
 */
namespace Songbook.Services
{
    public interface ISendSms
    {
        void Send(string address, string message);
    }
}
