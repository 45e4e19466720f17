/*
 * An attribute taking one string argument, which its constructor ignores.
 */
using System;

namespace AssemblyLoading
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {

        }
    }
}
