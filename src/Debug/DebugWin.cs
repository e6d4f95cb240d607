/*
 * Empty window subclass of NTWin whose constructor adds nothing to the base.
 */
namespace Rain.Debug
{
    class DebugWin:NTWin
    {
        public DebugWin()
        {
        }
    }
}
