/*
 * Declares a template that builds a T from a dictionary of string keys and values.
 */
using System.Collections.Generic;

namespace LanleDor.IO
{
    public interface ITemplate<T>
    {
        T Populate(Dictionary<string, string> templateKeyValues);
    }
}
