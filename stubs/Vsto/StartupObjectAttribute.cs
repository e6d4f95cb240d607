// Stand-in for the VSTO runtime (Microsoft.VisualStudio.Tools.Applications.Runtime): not the real library.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>
    /// Marks the add-in's start-up class; the number, which orders several of them, is not used here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int number)
        {
        }
    }
}
