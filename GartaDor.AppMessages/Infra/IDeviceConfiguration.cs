/*
 * Declares a contract for reading the device's phone number.
 */
namespace GartaDor.AppMessages.Infra
{
    public interface IDeviceConfiguration
    {
        string GetDevicePhoneNumber();
    }
}
