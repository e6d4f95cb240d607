using System.Runtime.CompilerServices;
using Microsoft.Office.Core;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Problem
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class Shapes
    {
        public Shapes()
        {
        }
    }
}
