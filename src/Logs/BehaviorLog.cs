/*
 * Gathers the facts attached to a usage event into one record. BehaviorLog holds numeric action
 * codes grouped by hundreds per feature area. It also has helpers that describe the system, map
 * the host application version to a short tag and choose a user identifier. BehaviorItem fills its
 * machine fields from initializers and calls GetUser and GetOfficeInformation in its constructor.
 * It then stores the action and the optional start and end times as UTC strings.
 */
using System;
using System.Text;

namespace Rain.Logs
{
    internal static class BehaviorLog
    {
        internal const int INDEX_NEWCREATE = -1;

        internal const int ACTION_LOGIN = 101;
        internal const int ACTION_SWITCHLOGIN = 102;

        #region Lesson Manipulation
        internal const int ACTION_NEWLESSON = 201;

        internal const int ACTION_ADDPROBLEM_MULTIPLECHOICESA = 301;
        internal const int ACTION_ADDPROBLEM_MULTIPLECHOICEMA = 302;
        internal const int ACTION_ADDPROBLEM_POLLING = 303;
        internal const int ACTION_ADDPROBLEM_SHORTANSWER = 304;
        internal const int ACTION_IMPORTPROBLEMS_FILE = 310;
        internal const int ACTION_IMPORTPROBLEMS_TEXT = 311;

        internal const int ACTION_NEWPAPER = 401;
        internal const int ACTION_NEWPREVIEW = 402;
        internal const int ACTION_ADDMOOCVIDEO = 403;
        internal const int ACTION_ADDWEBVIDEO = 404;
        internal const int ACTION_SHARELINK = 407;
        #endregion

        internal const int ACTION_CHANGESETTINGS = 501;

        /// <summary>
        /// Builds a two-line text. Any exception is swallowed and whatever was appended before it
        /// is returned, so a failure in the first AppendFormat yields an empty string.
        /// </summary>
        public static string GetSystemInformation()
        {
            StringBuilder OSInfo = new StringBuilder(string.Empty);
            try
            {
                OSInfo.AppendFormat("Operation System:  {0} {1}\n", RainUtils.MachineInfo.GetOSCaption(), RainUtils.MachineInfo.GetOSVersion());
                if (Environment.Is64BitOperatingSystem)
                {
                    OSInfo.AppendFormat("\t\t  64 Bit Operating System\n");
                }
                else
                {
                    OSInfo.AppendFormat("\t\t  32 Bit Operating System\n");
                }
            }
            catch { }
            return OSInfo.ToString();
        }

        public static string GetOfficeInformation()
        {
            string OfficeVersion = string.Empty;
            // Each listed host version maps to a fixed tag. None and any value not listed fall
            // through to UNKNOWN.
            switch (Globals.ThisAddIn.AppVersion)
            {
                case ThisAddIn.ApplicationVersion.PPT2007:
                    OfficeVersion = "MSO2007";
                    break;
                case ThisAddIn.ApplicationVersion.PPT2010:
                    OfficeVersion = "MSO2010";
                    break;
                case ThisAddIn.ApplicationVersion.PPT2013:
                    OfficeVersion = "MSO2013";
                    break;
                case ThisAddIn.ApplicationVersion.PPT2016:
                    OfficeVersion = "MSO2016";
                    break;
                case ThisAddIn.ApplicationVersion.WPP:
                    OfficeVersion = "WPS";
                    break;
                case ThisAddIn.ApplicationVersion.None:
                default:
                    OfficeVersion = "UNKNOWN";
                    break;
            }
            return OfficeVersion;
        }

        /// <summary>
        /// Identity is chosen in this order: the signed-in user's id; otherwise, when the network
        /// is reported OK, a hardware address; otherwise UNKNOWN.
        /// </summary>
        internal static string GetUser()
        {
            if (Globals.ThisAddIn.IsLogin)
            {
                return Globals.ThisAddIn.ActiveUser.UserId;
            }
            else
            {
                if (Globals.ThisAddIn.RainMessager.IsNetworkOK)
                {
                    try
                    {
                        // Adapters are checked in the order returned, and the first match wins. An
                        // exception at any adapter ends the whole scan with UNKNOWN rather than
                        // moving on to the rest.
                        foreach (var adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                        {
                            if (adapter.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                            {
                                string macAddr = adapter.GetPhysicalAddress().ToString();
                                // The address string is hex digits without separators, so an
                                // adapter reporting 001122334455 fails the "00" prefix test and
                                // the next adapter that is up is tried.
                                if (!string.IsNullOrEmpty(macAddr) && macAddr.Substring(0, 2) != "00")
                                {
                                    return macAddr;
                                }
                            }
                        }
                    }
                    catch { }
                    return "UNKNOWN";
                }
                else
                {
                    return "UNKNOWN";
                }
            }
        }
    }

    public class BehaviorItem
    {
        public string User;

        /// <summary>
        /// Field initializers run for every new instance before the constructor body, so product,
        /// protocol and machine values are read fresh at each construction.
        /// </summary>
        public int ProductID = Conf.Config.CONFIG_INDEX;
        public string ProductVersion = Conf.Config.PRODUCT_VERSION;
        public int ServerProtocol = Conf.Config.SERVER_INDEX;
        public string ProtocolVersion = "5.7";

        public string OSCaption = RainUtils.MachineInfo.GetOSCaption();
        public string OSVersion = RainUtils.MachineInfo.GetOSVersion();
        public bool OSx64 = Environment.Is64BitOperatingSystem;

        public string OfficeVersion;
        public bool Officex64 = Environment.Is64BitProcess;

        public int Action;

        public string Start;
        public string End;

        public bool? Success;

        /// <summary>
        /// A null start or end leaves Start or End null. The success value is stored as given,
        /// including null.
        /// </summary>
        public BehaviorItem(int action, DateTime? start, DateTime? end, bool? success)
        {
            User = BehaviorLog.GetUser();
            OfficeVersion = BehaviorLog.GetOfficeInformation();

            Action = action;

            if (start.HasValue)
            {
                SetStart(start.Value);
            }
            else
            {
                start = null;
            }
            if (end.HasValue)
            {
                SetEnd(end.Value);
            }
            else
            {
                end = null;
            }

            Success = success;
        }

        public void SetStart(DateTime dt)
        {
            Start = GetUTCTimeString(dt);
        }

        public void SetEnd(DateTime dt)
        {
            End = GetUTCTimeString(dt);
        }

        /// <summary>
        /// Only Local values are converted. Utc and Unspecified values are formatted unchanged, yet
        /// every result ends in a literal Z. A Local 08:30 in a zone eight hours ahead of UTC
        /// becomes T00:30:00Z.
        /// </summary>
        private string GetUTCTimeString(DateTime dt)
        {
            if (dt.Kind == DateTimeKind.Local)
            {
                dt = dt.ToUniversalTime();
            }
            return dt.ToString("yyyy-MM-ddTHH:mm:ssZ");
        }

        /// <summary>
        /// Yields only the action code and a CR LF line break, so 101 becomes "101" followed by CR
        /// LF. The other fields are not included.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}\r\n", Action);
        }
    }
}
