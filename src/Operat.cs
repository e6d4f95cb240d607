/*
 * Sends a list of presentation edit operations for the active user and presentation to the server,
 * then fills this reply object from the server's JSON answer. PresChangeRet both makes the request
 * and holds its result, while Operat and SlideRet are the shapes that the response's operation
 * list is read into.
 */
using Newtonsoft.Json;
using Rain.Conf;
using Rain.Data;
using System.Collections.Generic;

namespace Rain
{
    /// <summary>
    /// 提交 PPT 修改后的执行回复。
    /// </summary>
    public class PresChangeRet : RainRet
    {
        /// <summary>
        /// 进行修改的用户编号
        /// </summary>
        public int UserID;

        /// <summary>
        /// 进行修改的演示编号
        /// </summary>
        public int PresentationID;

        /// <summary>
        /// 修改产生的操作列表。
        /// </summary>
        public List<Operat> Operations;

        /// <summary>
        /// 编辑 presentation 后，提交 PPT 修改的对应函数。
        /// </summary>
        /// <param name="ops">提交的 Presentation 修改操作。</param>
        public void PresentationChanged(List<object> ops)
        {
            // Both values are filled through out parameters and are sent with the request.
            string ver;
            string ver_key;
            Globals.ThisAddIn.GetAppVersionInfo(out ver, out ver_key);

            var user = Globals.ThisAddIn.ActiveUser;

            // change presentation
            var data = new ax<int, string, string, string, int?, List<object>, string, string, int, string>(
                user.UserID,
                user.Auth,
                Config.GetAPIVersionNumber(),
                ResourcesManager.CurrentUsedCultureName,
                Globals.ThisAddIn.ActivePres.PresentationID,
                ops,
                ver,
                ver_key,
                Config.GetAddinVersionNumber(),
                Config.PRODUCT_VERSION
            );

            // The request uses the long timeout.
            var ret = Utils.PostJSON(Config.CURRENT_API_URL + "/lesson/change_presentation", data, (int)Config.LONG_TIMEOUT);

            if (ret.OK)
            {
                Globals.ThisAddIn.log(ret.Response, Rain.Data.Definations.LogLevel.Info, null);

                // Only fields named in the JSON are overwritten on this instance, including
                // inherited ones; any others keep their current values.
                JsonConvert.PopulateObject(ret.Response, this);
            }
            else
            {
                // On failure, only the status code and the success flag change, so Operations
                // keeps its earlier contents.
                this.Status = (int)ret.StatusCode;
                this.Success = false;

                Globals.ThisAddIn.log("change presentation failed.", Rain.Data.Definations.LogLevel.Error, null);
            }
        }
    }


    /// <summary>
    /// 与服务器交互的单次修改
    /// </summary>
    public class Operat
    {
        /// <summary>
        /// 操作的类型，可能的值：Insert，Update，Delete
        /// </summary>
        public string Op;

        /// <summary>
        /// 更新前的编号，客户端发送更新或删除操作时指定，服务器返回插入后的编号
        /// </summary>
        public int? Pre_id;

        /// <summary>
        /// Per-slide results belonging to this operation, as returned by the server.
        /// </summary>
        public List<SlideRet> Data;
    }
    /// <summary>
    /// 与服务器交互的单页修改
    /// </summary>
    public class SlideRet
    {
        /// <summary>
        /// Filled when the response is read; these fields are never set locally.
        /// </summary>
        public int Slide_id;
        public int Problem_id;
        public bool Success;
    }

}
