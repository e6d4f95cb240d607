/*
 * An empty public class with only a parameterless constructor.
 */
using System.Runtime.CompilerServices;

namespace Rain.Problem
{
    public class Shapes
    {
        public Shapes()
        {
        }
    }
}
