namespace Rain.Net.PData
{
    /// <summary>
    /// Messages for the companion program, in the form the add-in's other messages take
    /// ({ type, from = "addin", data }).
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// A command for the companion program to pass on to the server; data is optional (JSON
        /// text).
        /// </summary>
        public static object SendToServerD(string type, string data = null)
        {
            if (data == null)
            {
                return new { type = type, from = "addin" };
            }
            return new { type = type, from = "addin", data = data };
        }
    }
}
