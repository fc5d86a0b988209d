/*
 * Defines the handler signature for license events carrying LicenseEventArgs.
 */
namespace LanleDor.IO.Licensing
{
    public delegate void LicenseEventHandler(object sender, LicenseEventArgs e);
}
