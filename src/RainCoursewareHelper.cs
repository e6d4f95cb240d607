/*
 * Checks, for the logged-in user, whether the courseware marked in the active presentation may be
 * used, and keeps a per-item user mark as a local cache of that permission. CheckAll walks every
 * slide and shape, expanding small groups, through CheckSlide and CheckShape; each item with a
 * METADATA course id goes to CheckOneRecord, which decides from a fresh date-stamped mark in the
 * item's MARK tag, from the allowed and denied dictionaries shared across the walk, or else from
 * one server verification per course id. The MARK tag holds entries joined by '-', each an
 * eight-digit UTC date followed by a user mark; AddAllowedMark and RemoveExpiredMark edit that
 * text and the caller writes it back when it is non-null. The first exception ends the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System.Globalization;
using Rain.Data;

namespace Rain
{
    class RainCoursewareHelper
    {
        /// <summary>
        /// A mark dated on day D is accepted while D plus this many days is still later than the
        /// current UTC time.
        /// </summary>
        const int LIVEDAYS = 30;

        const char USERSEPARATOR = '-';
        /// <summary>
        /// Returns null when not logged in or when nothing was denied, otherwise one RainCourseInfo
        /// per denied course id; an entry can be null when the server reply carried no data. An
        /// exception from any item ends the walk and is discarded, so the result covers only the
        /// items checked before it.
        /// </summary>
        internal static List<RainCourseInfo> CheckAll()
        {
            List<RainCourseInfo> result = null;
            if (Globals.ThisAddIn.IsLogin)
            {
                Exception exception = null;
                Dictionary<string, string> allowedCourseware = new Dictionary<string, string>();
                Dictionary<string, RainCourseInfo> deniedCourseware = new Dictionary<string, RainCourseInfo>();

                foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in Globals.ThisAddIn.Application.ActivePresentation.Slides)
                {
                    RainCoursewareHelper.CheckSlide(slide, ref allowedCourseware, ref deniedCourseware, out exception);
                    if (exception != null)
                    {
                        break;
                    }

                    foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in slide.Shapes)
                    {
                        RainCoursewareHelper.CheckShape(shape, ref allowedCourseware, ref deniedCourseware, out exception);
                        if (exception != null)
                        {
                            // This break leaves only the shape loop; the check after the loop then
                            // leaves the slide loop as well.
                            break;
                        }
                    }
                    if (exception != null)
                    {
                        break;
                    }
                }

                if (deniedCourseware.Count > 0)
                {
                    result = new List<RainCourseInfo>();
                    foreach (KeyValuePair<string, RainCourseInfo> item in deniedCourseware)
                    {
                        result.Add(item.Value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Encrypts a string built around the user id; if encryption throws, the unencrypted input
        /// is returned and the exception handed back through exOut, so callers must check exOut
        /// rather than trust the return value.
        /// </summary>
        internal static string GetCurrentUserCode(out Exception exOut)
        {
            string strInput = string.Format("#{0}#RainCourseware#", Globals.ThisAddIn.ActiveUser.UserId);
            try
            {
                return Utils.GetEncryptString(strInput, Definations.Constants.RAINPASSWORD, out exOut);
            }
            catch (Exception ex)
            {
                exOut = ex;
                return strInput;
            }
        }

        /// <summary>
        /// A failure while reading the course id is treated as no course id. The MARK tag is
        /// rewritten only when CheckOneRecord leaves usersStr non-null: null leaves the tag as it
        /// is, an empty string clears it.
        /// </summary>
        internal static void CheckSlide(Microsoft.Office.Interop.PowerPoint.Slide slide, ref Dictionary<string, string> allowedCourseware, ref Dictionary<string, RainCourseInfo> deniedCourseware, out Exception exception)
        {
            exception = null;

            string courseID = null;
            try
            {
                courseID = Rain.PPTTagUtils.GetSlideTag(slide, PPTTagUtils.COURSEWARE);
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(courseID))
                {
                    var usersStr = Rain.PPTTagUtils.GetSlideTag(slide, PPTTagUtils.RCUSERS);

                    RainCoursewareHelper.CheckOneRecord(courseID, ref allowedCourseware, ref deniedCourseware, ref usersStr, out exception);
                    if (exception != null)
                    {
                        return;
                    }

                    if (usersStr != null)
                    {
                        Rain.PPTTagUtils.SetSlideTag(slide, PPTTagUtils.RCUSERS, usersStr);
                    }
                }

            }
            catch (Exception ex)
            {
                exception = ex;
                return;
            }
        }
        /// <summary>
        /// Same flow as CheckSlide for a shape's own tags, followed by the same check on each item
        /// of a small group.
        /// </summary>
        internal static void CheckShape(Microsoft.Office.Interop.PowerPoint.Shape shape, ref Dictionary<string, string> allowedCourseware, ref Dictionary<string, RainCourseInfo> deniedCourseware, out Exception exception)
        {
            exception = null;

            string courseID = null;
            try
            {
                courseID = Rain.PPTTagUtils.GetShapeTag(shape, PPTTagUtils.COURSEWARE);
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(courseID))
                {
                    var usersStr = Rain.PPTTagUtils.GetShapeTag(shape, PPTTagUtils.RCUSERS);

                    RainCoursewareHelper.CheckOneRecord(courseID, ref allowedCourseware, ref deniedCourseware, ref usersStr, out exception);
                    if (exception != null)
                    {
                        return;
                    }

                    if (usersStr != null)
                    {
                        Rain.PPTTagUtils.SetShapeTag(shape, PPTTagUtils.RCUSERS, usersStr);
                    }

                }

            }
            catch (Exception ex)
            {
                exception = ex;
                return;
            }

            try
            {
                if (shape.Type == MsoShapeType.msoGroup && shape.GroupItems.Count <= 50) //群组里的图形只有在数目不超过50时才检查；以免造成死循环
                {
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape item in shape.GroupItems)
                    {
                        // The recursion shares the same dictionaries, so grouped items with a
                        // course id already decided in this walk get no further server call.
                        RainCoursewareHelper.CheckShape(item, ref allowedCourseware, ref deniedCourseware, out exception);
                        if (exception != null)
                        {
                            return;
                        }
                    }
                }


            }
            catch { }
        }

        /// <summary>
        /// Decides in order: a fresh own mark grants access; else a course id already allowed or
        /// denied earlier in the walk; else one server request whose answer is cached in the
        /// matching dictionary. On allow the mark is refreshed or appended via AddAllowedMark, on
        /// deny it is cut via RemoveExpiredMark. Returns true when allowed; on any failure it
        /// returns false and sets exception.
        /// </summary>
        private static bool CheckOneRecord(string courseID, ref Dictionary<string, string> allowedCourseware, ref Dictionary<string, RainCourseInfo> deniedCourseware, ref string usersStr, out Exception exception)
        {
            exception = null;
            bool result = false;

            string curUser = "";
            try
            {
                curUser = Globals.ThisAddIn.ActiveUser.UserMark; //标识码
            }
            catch (Exception ex)
            {
                exception = ex;
                return result;
            }

            int index = -1;
            if (usersStr != null)
            {
                // Example: a MARK of eight date digits followed by the user mark gives index 8, so
                // the date is read from positions 0 to 7; an index below 8 cannot have a date
                // before it and is never treated as fresh.
                index = usersStr.IndexOf(curUser);
            }

            DateTime liveDate;
            if (index >= 8 && DateTime.TryParseExact(usersStr.Substring(index - 8, 8), "yyyyMMdd", null, DateTimeStyles.AssumeUniversal, out liveDate) && liveDate.AddDays(LIVEDAYS) > DateTime.UtcNow)
            {
                result = true;
                // Null tells CheckSlide and CheckShape not to rewrite the tag, and recording the
                // id lets later items with the same course skip the server.
                usersStr = null;
                allowedCourseware[courseID] = courseID;
            }
            else if (allowedCourseware.ContainsKey(courseID)) //只向服务器请求一次
            {
                result = true;
                RainCoursewareHelper.AddAllowedMark(curUser, ref usersStr, index);
            }
            else if (deniedCourseware.ContainsKey(courseID)) //只向服务器请求一次
            {
                result = false;
                RainCoursewareHelper.RemoveExpiredMark(curUser, ref usersStr, index);
            }
            else
            {
                //向服务器发送请求
                CallRet rej = Utils.PostJSON_Proxy(Definations.Constants.API_RAIN_COURSEWARE_VERIFY, Globals.ThisAddIn.ActiveUser.Cookie,
                    null, new
                    {
                        user_id = Globals.ThisAddIn.ActiveUser.UserIdInt,
                        auth = Globals.ThisAddIn.ActiveUser.Auth,
                        version = Rain.Data.Utils.ProductVersionNum,
                        langtype = ResourcesManager.CurrentUsedCultureName,
                        courseid = courseID
                    });
                // A failed request or a reply with OK false sets exception and leaves both
                // dictionaries and usersStr unchanged, so the caller returns without writing and
                // CheckAll stops at this item.
                if (rej.OK)
                {
                    try
                    {
                        var json = new RainCourseRet();
                        Newtonsoft.Json.JsonConvert.PopulateObject(rej.Response, json);
                        if (json.OK)
                        {
                            // A missing data object counts as denied, and null is then stored in
                            // deniedCourseware for that id.
                            if (json.data != null && !json.data.Denied)
                            {
                                result = true;
                                allowedCourseware[courseID] = courseID;
                                RainCoursewareHelper.AddAllowedMark(curUser, ref usersStr, index);
                            }
                            else
                            {
                                result = false;
                                deniedCourseware[courseID] = json.data;
                                RainCoursewareHelper.RemoveExpiredMark(curUser, ref usersStr, index);
                            }
                        }
                        else
                        {
                            exception = new Exception(json.Msg);
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.log("RainCourse Exception. " + ex.ToString(), Definations.LogLevel.Error);
                        exception = new Exception(RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL);
                    }
                }
                else
                {
                    exception = new Exception(RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL);
                }

            }


            return result;
        }

        /// <summary>
        /// Removes the first '-'-separated entry containing curUser and rejoins the rest, giving an
        /// empty string when none remain so the caller clears the tag. When index is 0 or below,
        /// usersStr becomes null and the tag is left untouched. Example: "A-B-C" with curUser
        /// inside B becomes "A-C".
        /// </summary>
        private static void RemoveExpiredMark(string curUser, ref string usersStr, int index)
        {
            //裁剪
            if (index > 0)
            {
                string[] users = usersStr.Split(new char[] { USERSEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                var list = new List<string>(users);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Contains(curUser))
                    {
                        list.RemoveAt(i);
                        break;
                    }
                }
                if (list.Count > 0)
                {
                    var sb = new StringBuilder(list[0]);
                    for (int i = 1; i < list.Count; i++)
                    {
                        sb.Append(USERSEPARATOR);
                        sb.Append(list[i]);
                    }
                    usersStr = sb.ToString();
                }
                else
                {
                    usersStr = "";
                }
            }
            else
            {
                usersStr = null;
            }


        }

        /// <summary>
        /// Puts today's UTC date in yyyyMMdd form directly before curUser: a new MARK when the tag
        /// is null or empty, an appended '-' plus date plus user entry when curUser was not found,
        /// or else a replacement of the first entry containing curUser. Example: "X" with curUser
        /// absent becomes "X-" followed by the date and curUser.
        /// </summary>
        private static void AddAllowedMark(string curUser, ref string usersStr, int index)
        {
            if (string.IsNullOrEmpty(usersStr))
                usersStr = DateTime.UtcNow.ToString("yyyyMMdd") + curUser;
            else if (index < 0)
            {
                usersStr = string.Format("{0}{3}{2}{1}", usersStr, curUser, DateTime.UtcNow.ToString("yyyyMMdd"), USERSEPARATOR);
            }
            else
            {
                // Splitting drops empty entries, so repeated or trailing separators disappear when
                // the list is rejoined.
                string[] users = usersStr.Split(new char[] { USERSEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < users.Length; i++)
                {
                    if (users[i].Contains(curUser))
                    {
                        users[i] = DateTime.UtcNow.ToString("yyyyMMdd") + curUser;
                        break;
                    }
                }

                var sb = new StringBuilder(users[0]);
                for (int i = 1; i < users.Length; i++)
                {
                    sb.Append(USERSEPARATOR);
                    sb.Append(users[i]);
                }
                usersStr = sb.ToString();
            }
        }
    }
}
