using System;
using System.Net;

namespace Rain.Data
{
    /// <summary>
    /// 一次 HTTP 调用的结果：是否成功（2xx）、状态码、应答正文，以及失败时的异常。
    /// </summary>
    public class CallRet
    {
        public bool OK { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Response { get; set; }
        public Exception Exception { get; set; }
    }
}
