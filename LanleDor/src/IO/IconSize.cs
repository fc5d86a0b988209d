/*
 * Lists two icon sizes, with Large as 0 and Small as 1.
 */
namespace LanleDor.IO
{
    public enum IconSize : int
    {
        Large = 0,
        Small = 1
    }
}
