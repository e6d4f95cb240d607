using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Rain.Data;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    partial class Utils
    {
        // AES key handling of GetEncryptString/GetDecryptString: the key is cut or padded to 43
        // base64 characters, which with "=" decode to a 32-byte key; PKCS#7 padding uses 32-byte
        // blocks.
        private const int KEY_LENGTH = 43;
        private const int BLOCK_SIZE = 32;
        private const string AES_TOKEN = "RainClassroomAddinKeyPaddingAbcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>Start of a tag such as "[id:'1', shapetype:'OMath']_".</summary>
        public const string ForeTag = "[";
        /// <summary>End of a tag.</summary>
        public const string RearTag = "]_";
        /// <summary>Marks placeholders in imported text, e.g. "#shapetype:'OMath', id:'1'#".</summary>
        public const string Spliter = "#";

        /// <summary>
        /// Why a slide could not be read as a problem (values follow ProblemException's codes).
        /// </summary>
        public enum ProblemParseFailureReason : uint
        {
            FORBIDDEN_RESOURCE = 111,
        }

        #region Files
        /// <summary>
        /// Creates and returns a new empty folder under %TEMP%\RainClassroom.
        /// </summary>
        public static string GetTemporaryDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "RainClassroom", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Deletes a folder with everything in it; failures are ignored.
        /// </summary>
        public static void DeleteDirectory(string dir)
        {
            try
            {
                if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// The 8.3 form of an existing path (kernel32 GetShortPathName).
        /// </summary>
        public static string GetShortPath(string path)
        {
            StringBuilder shortPath = new StringBuilder(260);
            int length = GetShortPathName(path, shortPath, shortPath.Capacity);
            return length > 0 ? shortPath.ToString() : path;
        }

        /// <summary>
        /// The path part of a storage address as a relative file path, e.g.
        /// "https://host/avatar/1.png" gives "\avatar\1.png".
        /// </summary>
        public static string GetOSSPath(string url)
        {
            Uri uri;
            string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.AbsolutePath : url;
            return Uri.UnescapeDataString(path).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Where a downloaded resource (e.g. an avatar) is kept on this machine.
        /// </summary>
        public static string GetLocalResourcePath(string url, bool large)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            return Path.Combine(Path.GetTempPath(), "RainClassroom", "Resources", large ? "large" : "small") + GetOSSPath(url);
        }
        #endregion

        #region Presentation
        /// <summary>
        /// The file name of the presentation without its extension.
        /// </summary>
        public static string GetPresentationTitle_Exact(PowerPoint.Presentation pres)
        {
            return Path.GetFileNameWithoutExtension(pres.Name);
        }

        /// <summary>
        /// The presentation's title for lessons and uploads: its trimmed file name.
        /// </summary>
        public static string GetPresentationTitle(PowerPoint.Presentation pres)
        {
            return (GetPresentationTitle_Exact(pres) ?? string.Empty).Trim();
        }

        public static string GetPresentationName(PowerPoint.Presentation pres)
        {
            return GetPresentationTitle(pres);
        }

        /// <summary>
        /// Adds the placeholder of a video that plays in the slide show: a dark 16:9 rectangle, half
        /// the slide wide and centred on it, showing the title, the video's text and a tip, one per
        /// line (empty ones left out).
        /// </summary>
        public static PowerPoint.Shape AddFakeVideoShape(PowerPoint.Slide slide, string title, string text, string tips)
        {
            float slideWidth = slide.CustomLayout.Width;
            float slideHeight = slide.CustomLayout.Height;
            float width = slideWidth / 2;
            float height = width * 9 / 16;
            PowerPoint.Shape shape = slide.Shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle, (slideWidth - width) / 2, (slideHeight - height) / 2, width, height);
            shape.Fill.ForeColor.RGB = 0x333333;
            shape.Line.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
            PowerPoint.TextRange textRange = shape.TextFrame.TextRange;
            textRange.Text = string.Join("\r", new[] { title, text, tips }.Where(s => !string.IsNullOrEmpty(s)));
            textRange.Font.Color.RGB = 0xFFFFFF;
            textRange.Font.Size = 14;
            textRange.ParagraphFormat.Alignment = PowerPoint.PpParagraphAlignment.ppAlignCenter;
            return shape;
        }
        #endregion

        #region Fonts
        /// <summary>Font families used by the exported text.</summary>
        public static List<string> FontList = new List<string>();
        /// <summary>Font families whose file lookup (GetFontFileUrl) has finished.</summary>
        public static List<string> GenFontList = new List<string>();
        /// <summary>Set when fonts can't be gathered; exports then go on without them.</summary>
        public static bool IgnoreFont = false;
        public static Thread _FontThread = null;

        /// <summary>
        /// Records the characters of text written in a font (ThisAddIn.FontStrHash).
        /// </summary>
        public static void AddFontStr(string fontName, string text)
        {
            if (string.IsNullOrEmpty(fontName) || string.IsNullOrEmpty(text))
            {
                return;
            }
            var fontStrHash = Globals.ThisAddIn.FontStrHash;
            lock (fontStrHash)
            {
                List<char> chars;
                if (!fontStrHash.TryGetValue(fontName, out chars))
                {
                    chars = new List<char>();
                    fontStrHash[fontName] = chars;
                }
                foreach (char c in text)
                {
                    if (!chars.Contains(c))
                    {
                        chars.Add(c);
                    }
                }
            }
        }

        /// <summary>
        /// Thread-pool job for one font family (state): uploads the installed font file of the
        /// family and records its address in ThisAddIn.FontUrlHash (null when the font file isn't
        /// found or the upload fails); the family is then added to GenFontList in any case. The
        /// whole font file is sent; collections (.ttc) are not sent.
        /// </summary>
        public static void GetFontFileUrl(object state)
        {
            string fontFamily = state as string;
            string url = null;
            try
            {
                string fontFile = FindFontFile(fontFamily);
                if (!string.IsNullOrEmpty(fontFile))
                {
                    UploadConfig config = GetUploadConfig("ppt_slide");
                    UploadClient client = config == null ? null : UploadClient.MakeUploadClient(config);
                    if (client != null)
                    {
                        url = PutFileWithKey(client, fontFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("GetFontFileUrl(" + fontFamily + ") Error. " + ex.ToString(), Definations.LogLevel.Warn);
            }
            finally
            {
                lock (GenFontList)
                {
                    Globals.ThisAddIn.FontUrlHash[fontFamily] = url;
                    GenFontList.Add(fontFamily);
                }
            }
        }

        /// <summary>
        /// The TrueType or OpenType file of an installed font family, from the system font list
        /// (value names such as "Arial (TrueType)" or "A &amp; B (TrueType)"); null when not found.
        /// </summary>
        private static string FindFontFile(string fontFamily)
        {
            using (RegistryKey key = RegistryHelpers.GetRegistryKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts"))
            {
                if (key == null)
                {
                    return null;
                }
                foreach (string name in key.GetValueNames())
                {
                    int p = name.LastIndexOf(" (");
                    string[] families = (p > 0 ? name.Substring(0, p) : name).Split(new[] { " & " }, StringSplitOptions.None);
                    if (families.Any(f => string.Equals(f.Trim(), fontFamily, StringComparison.OrdinalIgnoreCase)))
                    {
                        string file = key.GetValue(name) as string;
                        if (string.IsNullOrEmpty(file) || file.EndsWith(".ttc", StringComparison.OrdinalIgnoreCase))
                        {
                            return null;
                        }
                        return Path.IsPathRooted(file) ? file : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), file);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the font of all text in the shape, for Latin and East Asian characters alike.
        /// </summary>
        public static void SetShapeFontFamily(PowerPoint.Shape shape, string fontFamily)
        {
            PowerPoint.Font font = shape.TextFrame.TextRange.Font;
            font.Name = fontFamily;
            font.NameAscii = fontFamily;
            font.NameFarEast = fontFamily;
            font.NameOther = fontFamily;
        }
        #endregion

        /// <summary>
        /// The first three parts of a version, e.g. "5.7.0.1" gives "5.7.0", or "V5.7.0" with
        /// withPrefix.
        /// </summary>
        public static string FormatVersionString(string version, bool withPrefix)
        {
            if (string.IsNullOrEmpty(version))
            {
                return version;
            }
            string formatted = string.Join(".", version.Split('.').Take(3));
            return withPrefix ? "V" + formatted : formatted;
        }

        /// <summary>
        /// Sends a report (its kind, a ReportTypes value, and its JSON) to the server in the background;
        /// failures are only logged.
        /// </summary>
        public static void ReportCollect(string data, int type)
        {
            string cookie = Globals.ThisAddIn.ActiveUser?.Cookie;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                CallRet ret = PostJSON("/api/v3/report/collect", cookie, new { type = type, data = data });
                if (!ret.OK)
                {
                    Globals.ThisAddIn.log("ReportCollect failed. " + ret.Exception?.Message, Definations.LogLevel.Warn);
                }
            });
        }

        #region Qiniu
        /// <summary>
        /// An upload token for Qiniu storage: the token, the key prefix for uploaded files and the
        /// address the files are served from.
        /// </summary>
        public class QiniuToken
        {
            public string token { get; set; }
            public string prefix { get; set; }
            public string cdn_host { get; set; }
        }

        /// <summary>
        /// Asks the server for a Qiniu upload token of the given type ("ppt", "public"). On failure
        /// it throws with a message for the user when throwException is set, and returns null
        /// otherwise.
        /// </summary>
        public static QiniuToken GetRainToken_V3(string type, bool throwException)
        {
            string msg = null;
            CallRet ret = GetJSON_V3("/api/v3/upload/qiniu_token?type=" + Uri.EscapeDataString(type), Globals.ThisAddIn.ActiveUser.Cookie, null);
            if (ret.OK)
            {
                try
                {
                    JObject jo = JObject.Parse(ret.Response);
                    if ((bool?)jo["success"] == true && jo["data"] is JObject)
                    {
                        return jo["data"].ToObject<QiniuToken>();
                    }
                    msg = (string)jo["msg"];
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                }
            }
            if (throwException)
            {
                throw new Exception(string.IsNullOrEmpty(msg) ? global::RainData.Properties.Resources.String_SERVER_ERRORMSG_CONNECTFAILED_GENERAL : msg);
            }
            return null;
        }
        #endregion
    }
}
