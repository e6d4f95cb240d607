/*
 * Provides static helpers for the PowerPoint add-in: rounded-rectangle paths, display scale
 * lookups for the PowerPoint window, AES string encryption and decryption, stream conversion, MD5
 * hex hashing, space padding, an Open XML routine that copies an image from a Word file into a
 * slide, and a slide fingerprint. Encryption and decryption derive the key and IV from the given
 * key string in the same way, so a cipher text decrypts only with the same key string. Encryption
 * applies its own PKCS7-style padding because the cipher runs with PaddingMode.None, and
 * decryption strips that padding itself. The slide fingerprint serializes each slide's visible
 * shapes and parsed problem data to text, then logs both the text and its MD5 hash.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Problem;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

namespace Rain
{
    partial class Utils
    {
        /// <summary>
        /// Win32 call that writes the short 8.3 form of path into short_path, whose capacity is
        /// short_len characters; it returns the length it wrote, or the length it needs if the
        /// buffer is too small.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)]string path, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder short_path, int short_len);

        /// <summary>
        /// Expiry value paired with EXPIRE_TIME_COMPARE; the compare value is 300 lower than the
        /// request value.
        /// </summary>
        public const int EXPIRE_TIME_REQUEST = 3600;
        public const int EXPIRE_TIME_COMPARE = 3300;

        public static event DownloadDataHandler DownloadDataCompleted;

        /// <summary>
        /// Builds a closed rounded-rectangle outline clockwise from the top edge, using corner arcs
        /// of diameter 2r; the caller owns and must dispose the returned GraphicsPath.
        /// </summary>
        public static GraphicsPath GetRoundRectangle(Rectangle rectangle, int r)
        {
            // Arc boxes are l by l, so r is the corner radius; e.g. rectangle (0,0,100,50) with
            // r=10 draws the top line from (10,0) to (90,0), then arcs inside (80,0,20,20).
            int l = 2 * r;
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(new Point(rectangle.X + r, rectangle.Y), new Point((rectangle.Right) - r, rectangle.Y));
            // Start angles 270, 0, 90 and 180 with 90-degree sweeps trace the top-right,
            // bottom-right, bottom-left and top-left corners in turn, so each arc joins the line
            // before and after it.
            gp.AddArc(new Rectangle((rectangle.Right - l), rectangle.Y, l, l), 270, 90);
            gp.AddLine(new Point(rectangle.Right, rectangle.Y + r), new Point(rectangle.Right, rectangle.Bottom - r));
            gp.AddArc(new Rectangle((rectangle.Right - l), (rectangle.Bottom - l), l, l), 0, 90);
            gp.AddLine(new Point(rectangle.Right - r, rectangle.Bottom), new Point(rectangle.X + r, rectangle.Bottom));
            gp.AddArc(new Rectangle(rectangle.X, (rectangle.Bottom - l), l, l), 90, 90);
            gp.AddLine(new Point(rectangle.X, (rectangle.Bottom - r)), new Point(rectangle.X, rectangle.Y + r));
            gp.AddArc(new Rectangle(rectangle.X, rectangle.Y, l, l), 180, 90);
            return gp;
        }

        /// <summary>
        /// Both scale pairs pass the PowerPoint main window handle to WndUtils; the _Real variants
        /// call WndUtils' separate _Real methods.
        /// </summary>
        internal static double GetWidthScale()
        {
            return WndUtils.GetWidthScale(Globals.ThisAddIn.Application.HWND);
        }

        internal static double GetHeightScale()
        {
            return WndUtils.GetHeightScale(Globals.ThisAddIn.Application.HWND);
        }

        internal static double GetWidthScale_Real()
        {
            return WndUtils.GetWidthScale_Real(Globals.ThisAddIn.Application.HWND);
        }

        internal static double GetHeightScale_Real()
        {
            return WndUtils.GetHeightScale_Real(Globals.ThisAddIn.Application.HWND);
        }
        /// <summary>
        /// 字符串加密
        /// </summary>
        /// <param name="plain">明文字符串编码使用的是UTF8</param>
        /// <param name="key">密钥</param>
        /// <returns>加密后的字符串,编码base64 </returns>
        public static string GetEncryptString(string plain, string key, out Exception ex)
        {
            // 处理长度，超过则截取，不足补齐
            string keystr;
            // Normalizes the key string to exactly KEY_LENGTH characters, truncating long keys and
            // padding short ones.
            if (key.Length >= KEY_LENGTH)
            {
                keystr = key.Substring(0, KEY_LENGTH);
            }
            else
            {
                int add = KEY_LENGTH - key.Length;
                // Pads with `add` copies of one AES_TOKEN character, chosen by add modulo the
                // token length, so a given short key always expands to the same string.
                keystr = key + new string(AES_TOKEN[add % AES_TOKEN.Length], add);
            }
            // key转换
            byte[] keys = Convert.FromBase64String(keystr + "=");
            // IV初始向量直接用key的前16个字节
            byte[] iv = new byte[16];
            // The IV is the first 16 key bytes, which requires the decoded key to hold at least 16
            // bytes; equal keys therefore give equal cipher text for equal plain text.
            Array.Copy(keys, iv, 16);
            ex = null;
            // 加密器
            ICryptoTransform encrytor = CreateEncryptor(keys, iv, 1, out ex);
            // On failure the caller gets an empty string, with the reason in ex.
            if (ex != null)
            {
                return "";
            }
            byte[] texts = null;
            byte[] originbyte = Encoding.UTF8.GetBytes(plain);
            //pkcs7异化
            // 计算补位长度
            int add_length = BLOCK_SIZE - originbyte.Length % BLOCK_SIZE;
            // Each pad byte holds the pad length; with BLOCK_SIZE 16 a 5-byte input gets eleven
            // 0x0B bytes, and a 16-byte input gets a whole extra block of 0x10.
            byte add_byte = (byte)(add_length & 0xFF);
            // Pad values below 128 encode to one UTF-8 byte per char, so add_str is add_length
            // bytes long.
            byte[] add_str = Encoding.UTF8.GetBytes(new string((char)add_byte, add_length));
            // 组成补全数组
            texts = new byte[originbyte.Length + add_length];
            // Plain bytes first, then the pad bytes, giving a length that is a multiple of
            // BLOCK_SIZE.
            Array.Copy(originbyte, texts, originbyte.Length);
            Array.Copy(add_str, 0, texts, originbyte.Length, add_length);
            // 加密
            byte[] encrypted_bytes = null;
            // Disposing the CryptoStream flushes the final block into msEncrypt, so the array is
            // read only after the inner using closes.
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encrytor, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(texts, 0, texts.Length);
                }
                encrypted_bytes = msEncrypt.ToArray();
            }
            return Convert.ToBase64String(encrypted_bytes);
        }
        // 创建加密器
        private static ICryptoTransform CreateEncryptor(byte[] bKey, byte[] Iv, int retryTimes, out Exception exOut)
        {
            // retryTimes is not read here; any exception while setting the key or IV, such as a
            // key length the algorithm rejects, becomes a fixed user-facing message and a null
            // result.
            exOut = null;
            ICryptoTransform encryptor = null;
            try
            {
                using (RijndaelManaged rijndael = new RijndaelManaged())
                {
                    rijndael.KeySize = 256;
                    rijndael.BlockSize = 128;
                    // No automatic padding: GetEncryptString pads manually, so input must already
                    // be a whole number of 16-byte blocks.
                    rijndael.Padding = PaddingMode.None;
                    rijndael.Mode = CipherMode.CBC;
                    rijndael.Key = bKey;
                    rijndael.IV = Iv;
                    encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                }
            }
            catch (Exception)
            {
                exOut = new Exception("当前系统设置被修改，请重新安装雨课堂以解决此问题。");
                return null;
            }
            return encryptor;
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="cipher">待解密的字符串</param>
        /// <param name="key">密钥</param>
        /// <returns>解密后的字符串 编码UTF8</returns>
        public static string GetDecryptString(string cipher, string key, out Exception ex)
        {
            // 处理长度，超过则截取，不足补齐
            string keystr;
            if (key.Length >= KEY_LENGTH)
            {
                keystr = key.Substring(0, KEY_LENGTH);
            }
            else
            {
                int add = KEY_LENGTH - key.Length;
                keystr = key + new string(AES_TOKEN[add % AES_TOKEN.Length], add);
            }
            // key转换
            byte[] keys = Convert.FromBase64String(keystr + "=");
            // IV初始向量直接用key的前16个字节
            byte[] iv = new byte[16];
            Array.Copy(keys, iv, 16);
            ex = null;
            // 解密器 
            ICryptoTransform decrytor = CreateDecryptor(keys, iv, 1, out ex);
            if (ex != null)
            {
                return "";
            }
            // Throws FormatException if cipher is not valid Base64.
            byte[] encrypted_texts = Convert.FromBase64String(cipher);
            byte[] res = null;
            using (MemoryStream stm = new MemoryStream())
            {
                using (CryptoStream csDecrypt = new CryptoStream(stm, decrytor, CryptoStreamMode.Write))
                {
                    csDecrypt.Write(encrypted_texts, 0, encrypted_texts.Length);
                }
                res = stm.ToArray();
            }

            // 消除补白
            int pad = (int)res[res.Length - 1];
            // 配安全一点，避免恶意构建数据
            if (pad > 0 && pad <= BLOCK_SIZE)
            {
                // Strips only when the last byte is between 1 and BLOCK_SIZE; otherwise the
                // decrypted bytes are returned whole.
                int count = res.Length - pad;
                byte[] temp = new byte[count];
                Array.Copy(res, temp, count);
                res = temp;
            }
            // Indexing the last byte above assumes at least one decrypted byte.
            return Encoding.UTF8.GetString(res);
        }
        // 创建解密器
        private static ICryptoTransform CreateDecryptor(byte[] bKey, byte[] Iv, int retryTimes, out Exception exOut)
        {
            exOut = null;
            ICryptoTransform encryptor = null;
            try
            {
                using (RijndaelManaged rijndael = new RijndaelManaged())
                {
                    rijndael.KeySize = 256;
                    rijndael.BlockSize = 128;
                    rijndael.Padding = PaddingMode.None;
                    rijndael.Mode = CipherMode.CBC;
                    rijndael.Key = bKey;
                    rijndael.IV = Iv;
                    encryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                }
            }
            catch (Exception)
            {
                exOut = new Exception("当前系统设置被修改，请重新安装雨课堂以解决此问题。");
                return null;
            }
            return encryptor;
        }
        /// <summary>
        /// 将流转换成字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>字符串</returns>
        public static string StreamToString(Stream stream)
        {
            // Reads from the stream's current position with StreamReader's default UTF-8
            // detection; the reader is not disposed, so the stream stays open.
            StreamReader sr = new StreamReader(stream);
            return sr.ReadToEnd();
        }
        /// <summary>
        /// 将流转换成byte数组
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>byte数组</returns>
        public static byte[] StreamToBytes(Stream stream)
        {
            // Copies from the current position to the end; the source stream is left open at its
            // end.
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }
        /// <summary>
        /// Returns the MD5 of the bytes as 32 uppercase hex characters, or null when the input
        /// array is null.
        /// </summary>
        public static string ComputeHash(byte[] objectAsBytes)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            try
            {
                byte[] result = md5.ComputeHash(objectAsBytes);
                // Build the final string by converting each byte
                // into hex and appending it to a StringBuilder
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < result.Length; i++)
                {
                    // "X2" gives two uppercase hex digits per byte, keeping leading zeros, e.g.
                    // 0x0A becomes "0A".
                    sb.Append(result[i].ToString("X2"));
                }
                // And return it
                return sb.ToString();
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns one space per two units of width, truncated: width 9.7 becomes 9, giving 4
        /// spaces; zero or negative width gives an empty string.
        /// </summary>
        public static string GetLongSpace(float width)
        {
            StringBuilder blank = new StringBuilder("");
            int count = ((int)width) / 2;
            for (int i = 0; i < count; ++i)
            {
                blank.Append(" ");
            }
            return blank.ToString();
        }
        /// <summary>
        /// Copies the first image found in a Word file into the first slide of the active
        /// presentation, working on in-memory copies of both files.
        /// </summary>
        public static void Word2(string filePath)
        {
            MemoryStream mp = new MemoryStream();
            byte[] fileBytes = File.ReadAllBytes(filePath);
            using(MemoryStream mw = new MemoryStream())
            {
                mw.Write(fileBytes, 0, fileBytes.Length);
                // Opened editable over a MemoryStream copy, so changes never reach filePath.
                using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(mw, true))
                {
                    DocumentFormat.OpenXml.Wordprocessing.Body body = wordDoc.MainDocumentPart.Document.Body;
                    string wordDocXmlDoc = wordDoc.MainDocumentPart.Document.InnerXml;
                    IEnumerable<DocumentFormat.OpenXml.Wordprocessing.Paragraph> paraList = body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>();
                    foreach (DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph in paraList)
                    {
                        string text = paragraph.InnerText;
                    }

                    // Only the first image part is taken, and it is saved as myImage.png in the
                    // temp folder for the presentation step to read.
                    foreach(ImagePart imagePart in wordDoc.MainDocumentPart.ImageParts)
                    {
                        Stream imageStream = imagePart.GetStream();
                        imageStream.CopyTo(mp);
                        mp.Position = 0;
                        // mp is rewound before decoding because CopyTo leaves it positioned at the
                        // end.
                        Image img = Image.FromStream(mp);
                        img.Save(Path.Combine(Path.GetTempPath(), "myImage.png"), System.Drawing.Imaging.ImageFormat.Png);
                        break;
                    }
                }
            }
            
            string presentationFilePath;
            // Only .pptx files can be opened by PresentationDocument, so other formats are first
            // saved as a temporary default-format copy.
            if(Globals.ThisAddIn.Application.ActivePresentation.FullName.EndsWith(".pptx"))
            {
                presentationFilePath = Globals.ThisAddIn.Application.ActivePresentation.FullName; 

            }
            else
            {
                presentationFilePath = GetTemporaryDirectory() + "\\temp.pptx";
                Globals.ThisAddIn.Application.ActivePresentation.SaveCopyAs(presentationFilePath, PpSaveAsFileType.ppSaveAsDefault);

            }
            byte[] presentationFileBytes = File.ReadAllBytes(presentationFilePath);
            using (MemoryStream mw = new MemoryStream())
            {
                mw.Write(presentationFileBytes, 0, presentationFileBytes.Length);
                // The presentation is also edited in memory only; the Save below writes into mw,
                // which is discarded when the using block ends.
                using (PresentationDocument doc = PresentationDocument.Open(mw, true))
                {
                    PresentationPart presentationPart = doc.PresentationPart;
                    if (presentationPart != null && presentationPart.Presentation != null)
                    {
                        //Get the presentation from the presentation part.
                        DocumentFormat.OpenXml.Presentation.Presentation slideId = presentationPart.Presentation;

                        if (slideId.SlideIdList != null)
                        {
                            //Get a list of all Rel ID elements in the presentation part of the presentation.
                            //In a presentation created by PowerPoint,there is one SlideId element for 
                            //each slide that exists in the document part.
                            DocumentFormat.OpenXml.OpenXmlElementList slideIds = slideId.SlideIdList.ChildElements;

                            //Only the first slide is handled.
                            for (int i = 0; i < slideIds.Count; ++i)
                            {
                                string slideRelationId = (slideIds[i] as SlideId).RelationshipId;

                                // Get the slide part from the relationship ID.
                                SlidePart part =
                                    (SlidePart)presentationPart.GetPartById(slideRelationId);

                                // Adds a PNG part to the slide and fills it from the temp image
                                // written earlier.
                                ImagePart imagePart = part.AddImagePart(ImagePartType.Png);
                                imagePart.FeedData(File.Open(Path.Combine(Path.GetTempPath(), "myImage.png"), FileMode.Open));
                                break;
                            }
                        }
                    }

                    presentationPart.Presentation.Save();
                }
            }
            
        }

        /// <summary>
        /// Builds a text fingerprint of every slide, logs it at debug level and then logs its MD5;
        /// nothing is returned.
        /// </summary>
        public static void SlideHash(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            StringBuilder builder = new StringBuilder();
            foreach(Microsoft.Office.Interop.PowerPoint.Slide slide in pres.Slides)
            {
                // Each slide starts as {slideid:...,shapecount:...,shapes:[ with the count taken
                // over all shapes, hidden ones included.
                builder.Append("{slideid:" + slide.SlideID + ",shapecount:" + slide.Shapes.Count + ",shapes:[");
                foreach(Microsoft.Office.Interop.PowerPoint.Shape shape in slide.Shapes)
                {
                    // Hidden shapes are left out of the list, though they still count in
                    // shapecount.
                    if(shape.Visible != MsoTriState.msoFalse)
                    {
                        
                        builder.Append(GetShapeString(shape) + ",");
                    }

                }
                // Drops the trailing comma after the last shape; when no shape is visible the last
                // character is '[' and nothing is removed.
                if (builder[builder.Length - 1] == ',')
                    builder.Remove(builder.Length - 1, 1);

                RainProblem problem = null;
                // Parse failures are swallowed, so a slide that cannot be parsed is fingerprinted
                // without problem data.
                try
                {
                    List<String> medias = null;
                    problem = Globals.ThisAddIn.ParseProblemSlide(slide, true, ref medias);
                }
                catch
                {

                }

                if (problem != null)
                {
                    builder.Append(",problem:{problemid:" + problem.ProblemID + ",type:" + problem.Type + ",answer:" + problem.Answer
                        + ",score:" + problem.Score + ",hasremark:" + problem.HasRemark + ",remark:" + problem.Remark);
                    // Polling and both multiple-choice tags share MultipleChoice's question data;
                    // short-answer and other tags add nothing beyond the common fields.
                    switch(problem.TypeTag)
                    {
                        case "ShortAnswer":
                            break;
                        case "Polling":
                        case "MultipleChoice":
                        case "MultipleChoiceMA":
                            MultipleChoice mc = problem as MultipleChoice;
                            if(mc.question.Options.Count > 0)
                            {
                                // Options are joined with a full-width comma, and the closing "]}"
                                // is appended only when options exist.
                                builder.Append(",title:" + mc.question.Title + "options:[" + mc.question.Options[0].content);
                                for (int index = 1; index < mc.question.Options.Count; ++index)
                                {
                                    builder.Append("，" + mc.question.Options[index].content);
                                }
                                builder.Append("]}");
                            }
                            break;
                        default:
                            break;
                    }
                }
                // Closes the text opened by the slide prefix.
                builder.Append("]}");
            }

            string hashString = builder.ToString();
            Globals.ThisAddIn.log(hashString, Definations.LogLevel.Debug);
            // The hash is taken over the UTF-8 bytes of the whole multi-slide text, so any change
            // to a listed field changes the logged hash.
            string hash = Utils.ComputeHash(Encoding.UTF8.GetBytes(builder.ToString()));
            Globals.ThisAddIn.log(hash, Definations.LogLevel.Debug);
            
        }

        /// <summary>
        /// Serializes one shape's position, size, z-order, rotation and effect settings; fill,
        /// glow, reflection and shadow are turned into text by the GetFillString, GetGlowString,
        /// GetReflectionString and GetShadowString helpers.
        /// </summary>
        private static string GetShapeString(Microsoft.Office.Core.Shape shape)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{left:" + shape.Left.ToString()
                + ",top:" + shape.Top.ToString()

                + ",width:" + shape.Width.ToString()
                + ",height:" + shape.Height.ToString()
                + ",zorderpostion:" + shape.ZOrderPosition.ToString()
                + ",fill:" + GetFillString(shape.Fill)
                + ",glow:" + GetGlowString(shape.Glow)
                + ",reflection:" + GetReflectionString(shape.Reflection)

                + ",rotation:" + shape.Rotation.ToString()

                + ",shadow:" + GetShadowString(shape.Shadow));

            // Closes the object opened by the "{left:" prefix.
            builder.Append("}");
            

            return builder.ToString();
        }
    }
}
