/*
 * Builds a version-info request for the add-in and posts it to /api/get_version_info with the
 * active user's cookie, returning the CallRet from Utils.PostJSON. The payload always carries
 * plugins_type, os_type and plug_in_ver, and adds user_id and office_type only when their values
 * are usable. Nested branches choose one anonymous object, so each key is either present or absent
 * and never sent empty.
 */
using Newtonsoft.Json;
using Rain.Conf;
using Rain.Data;
using RainForms;
using RainUtils;
using System.Net;

namespace Rain
{
    public static class LoginUtils
    {
        /// <summary>
        /// With the defaults, pluginsType is 1 and the user id is included whenever the active user
        /// has one.
        /// </summary>
        internal static CallRet GetVersionCallRet(bool withUserInfo = true, int pluginsType = 1)
        {
            // Globals.ThisAddIn.ActiveUser is read here and again for the cookie at the end, so an
            // active user must exist before this method is called.
            long userId = Globals.ThisAddIn.ActiveUser.UserIdInt;
            string officeVersion = Globals.ThisAddIn.GetOfficeVersionFlag();

            object json;
            // A userId of 0 or less counts as no user. For example, withUserInfo=true with
            // userId=0 still takes the anonymous branch below, and user_id is left out.
            if (withUserInfo && userId > 0)
            {
                // office_type is added only for a non-empty flag. A null or "" result from
                // GetOfficeVersionFlag drops the key rather than sending an empty value.
                if (!string.IsNullOrEmpty(officeVersion))
                {
                    // Both IsPersonal branches here build objects with the same keys, so the
                    // personal flag does not change what this request sends.
                    if (FuncStatus.IsPersonal)
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            user_id = userId,
                            os_type = MachineInfo.GetOSVersion(),
                            office_type = officeVersion,
                            plug_in_ver = Config.PRODUCT_VERSION
                        };
                    }
                    else
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            user_id = userId,
                            os_type = MachineInfo.GetOSVersion(),
                            office_type = officeVersion,
                            plug_in_ver = Config.PRODUCT_VERSION,
                        };
                    }
                }
                else
                {
                    if (FuncStatus.IsPersonal)
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            user_id = userId,
                            os_type = MachineInfo.GetOSVersion(),
                            plug_in_ver = Config.PRODUCT_VERSION
                        };
                    }
                    else
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            user_id = userId,
                            os_type = MachineInfo.GetOSVersion(),
                            plug_in_ver = Config.PRODUCT_VERSION
                        };
                    }
                }
            }
            else
            {
                // This branch mirrors the one above but omits user_id.
                if (!string.IsNullOrEmpty(officeVersion))
                {
                    if (FuncStatus.IsPersonal)
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            os_type = MachineInfo.GetOSVersion(),
                            office_type = officeVersion,
                            plug_in_ver = Config.PRODUCT_VERSION
                        };
                    }
                    else
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            os_type = MachineInfo.GetOSVersion(),
                            office_type = officeVersion,
                            plug_in_ver = Config.PRODUCT_VERSION,
                        };
                    }
                }
                else
                {
                    if (FuncStatus.IsPersonal)
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            os_type = MachineInfo.GetOSVersion(),
                            plug_in_ver = Config.PRODUCT_VERSION
                        };
                    }
                    else
                    {
                        json = new
                        {
                            plugins_type = pluginsType,
                            os_type = MachineInfo.GetOSVersion(),
                            plug_in_ver = Config.PRODUCT_VERSION
                        };
                    }

                }

            }


            // Exactly one branch assigns json, so the compiler's definite-assignment check ensures
            // a payload always reaches this call.
            return Utils.PostJSON(@"/api/get_version_info", Globals.ThisAddIn.ActiveUser.Cookie, json);
        }
    }
}
