/*
 * Sends slide edits and presentation operation lists to the lesson server and keeps the outcome on
 * a PresChangeRet_V3 object. PresentationUpdated posts one changed slide. If the server accepts
 * it, the method records a single "update" operation naming that slide in operations.
 * PresentationChanged posts a caller-supplied operation list and fills this object from the reply.
 * On a non-OK HTTP result, both methods set the inherited code and success fields and log the
 * failure.
 */
using Newtonsoft.Json;
using Rain.Data;
using Rain.Lesson;
using System;
using System.Collections.Generic;
using System.Windows;
using RainForms;

namespace Rain
{
    public class PresChangeRet_V3 : RainRet_V3
    {

        /// <summary>
        /// Filled from the reply's "data" key when PresentationChanged populates this object, and
        /// rebuilt by PresentationUpdated after a successful update.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public List<OperatRet_V3> operations;

        public void PresentationUpdated(Object data2)
        {
            // Unboxing requires data2 to be exactly this pair type, so any other argument throws
            // before a request is made; only the slide in Value is used.
            KeyValuePair<string, Rain.Lesson.Slide> _arg = (KeyValuePair<string, Rain.Lesson.Slide>)data2;

            // With no active presentation or id, the method returns without posting and leaves
            // operations, code and success unchanged.
            if (Globals.ThisAddIn.ActivePres == null 
                || string.IsNullOrEmpty(Globals.ThisAddIn.ActivePres.PresentationId))
                return;

            UpdateSlides req = new UpdateSlides();
            
            Slide sd = _arg.Value;
            req.slides.Add(new ChangedSlide
            {
                id = sd.SlideId,
                cover = sd.Cover,
                CoverProvider = sd.CoverProvider,
                CoverBucket = sd.CoverBucket,
                problem = sd.Problem,
                shapes = sd.Shapes,
                note = sd.Note,
            });

            req.presentationId = Globals.ThisAddIn.ActivePres.PresentationId;
            CallRet cr = Utils.PostJSON_V3("/api/v3/lesson/presentation/update-slides", Globals.ThisAddIn.ActiveUser.Cookie, Globals.ThisAddIn.ActiveLesson.Token, req, timeout: 100000); ;
            if (cr.OK)
            {
                try
                {
                    RainRet_V3 rr = new RainRet_V3();
                    // The reply is parsed into a separate object, so this object's code and
                    // success are not taken from an accepted HTTP response.
                    JsonConvert.PopulateObject(cr.Response, rr);
                    if (rr.OK)
                    {
                        operations = new List<OperatRet_V3>();
                        operations.Add(new OperatRet_V3
                        {
                            op = "update",
                            prevId = null,
                            data = new List<string>()
                        });
                        operations[0].data.Add(sd.SlideId);
                    }
                    else
                    {
                        try
                        {
                            Globals.ThisAddIn.log("update failed. " + Environment.NewLine + cr.Response);
                        }
                        catch { }
                    }
                }
                catch (Exception ee)
                {
                    Globals.ThisAddIn.log("post failed for update. " + ee.ToString());
                }
            }
            else
            {
                // Only HTTP-level failure sets these fields; a body with a failed result only
                // logs.
                code = (int)cr.StatusCode;
                success = false;
                Globals.ThisAddIn.log("post failed for update.");
            }
        }

        public void PresentationChanged(List<Object> ops)
        {
            string wpsVersion = null, wpsWebVersion = null;
            Globals.ThisAddIn.GetAppVersionInfo(out wpsVersion, out wpsWebVersion);
            var ar = Globals.ThisAddIn.ActiveUser;
            // The anonymous object is serialized with these property names as the request body.
            var req_c = new
            {
                userId = ar.UserIdInt,
                token = ar.Auth,
                deviceType = "5.7",
                language = ResourcesManager.CurrentUsedCultureName,
                presentationId = Globals.ThisAddIn.ActivePres.PresentationId,
                operations = ops,
                wpsVersion = wpsVersion,
                wpsWebVersion = wpsWebVersion,
                addinVersion = Conf.Config.GetAddinVersionNumber(),
                productVersion = Conf.Config.PRODUCT_VERSION,
            };

            CallRet cr = Utils.PostJSON_V3("/api/v3/lesson/presentation/change", Globals.ThisAddIn.ActiveUser.Cookie, Globals.ThisAddIn.ActiveLesson.Token, req_c); ;
            if (cr.OK)
            {
                Globals.ThisAddIn.log(cr.Response, Definations.LogLevel.Normal);
                // Overwrites operations and the inherited result fields with whatever the reply
                // contains.
                JsonConvert.PopulateObject(cr.Response, this);
            }
            else
            {
                code = (int)cr.StatusCode;
                success = false;
                Globals.ThisAddIn.log("change presentation failed.");
            }
        }
    }

    public class OperatRet_V3
    {
        public string op;

        /// <summary>
        /// When this is null, the key is left out of serialized JSON, as with the "update" entry
        /// built above.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string prevId;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<string> data;
    }
}
