using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace Rain.Conf
{
    public class Config_Addin
    {
        /// <summary>
        /// Upper-cases the name only when the add-in is loaded and the host is PowerPoint 2013 or newer.
        /// Otherwise the name is returned as Config gives it.
        /// </summary>
        internal static string productName(int productId)
        {
            string __productName = Config.productName(productId);
            if (Globals.ThisAddIn != null)
            {
                if (Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2013)
                {
                    __productName = __productName.ToUpper();
                }
            }
            return __productName;
        }
        /// <summary>
        /// Worked out again on each read, so it reflects the host version at that moment.
        /// </summary>
        public static  string PRODUCT_NAME { get { return productName(Config.CONFIG_INDEX); } }
        public static  string RIBBON_ID = Config.PRODUCT_ID;
    }


}
