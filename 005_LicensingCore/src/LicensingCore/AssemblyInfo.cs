using System;
using System.Windows.Forms;

namespace AssemblyLoading
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {

        }
    }
}
