using System;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
        }
    }
}
