/*
 * Declares callback delegate types: one returns a transformed value, two return nothing.
 */
namespace LanleDor.UI
{
    public delegate T ParamsInvoker<T>(T arg);
    public delegate void VoidParamsInvoker<T>(T arg);
    public delegate void VoidInvoker();
}
