/*
 * Splits a string into (tag, text) pairs: pieces wrapped in <sub>…</sub> or <sup>…</sup> are keyed
 * by their opening tag, and the rest by <norm>. Split and Split2 both fill the shared instance
 * list TextList, so pairs from earlier calls stay in it. Split2 appends, while Split inserts at a
 * running position passed by ref. At each level, SplitByTag cuts out one tagged span, the text
 * before it is searched for the other tag kind, and the text after it goes back through the entry
 * method. SplitText2MagWPair is a separate static parser that splits on '#' into typed pairs.
 */
using System;
using System.Collections.Generic;
namespace Rain
{
	public class TagSpliter
	{
		/// <summary>
		/// Returns [before, inner, after] around the first foreTag and the first rearTag, or an
		/// empty list if either tag is missing; for example "a&lt;sub&gt;b&lt;/sub&gt;c" gives "a",
		/// "b", "c".
		/// </summary>
		private static List<string> SplitByTag(string text, string foreTag, string rearTag)
		{
			List<string> list = new List<string>();
			if (text.Contains(foreTag) && text.Contains(rearTag))
			{
				int foreIndex = text.IndexOf(foreTag);
				int rearIndex = text.IndexOf(rearTag);
				string before = text.Substring(0, foreIndex);
				list.Add(before);
				foreIndex += foreTag.Length;
				string inner = text.Substring(foreIndex, rearIndex - foreIndex);
				list.Add(inner);
				rearIndex += rearTag.Length;
				string after = text.Substring(rearIndex, text.Length - rearIndex);
				list.Add(after);
			}
			return list;
		}

		public List<KeyValuePair<string, string>> Split2(string text)
		{
			// The <sub> pair is checked first, so the <sup> branch runs only when the text lacks a
			// complete <sub> pair.
			if (text.Contains(TAG_FORE[0]) && text.Contains(TAG_REAR[0]))
			{
				SplitByOrder2(text, 0, 1);
			}
			else if (text.Contains(TAG_FORE[1]) && text.Contains(TAG_REAR[1]))
			{
				SplitByOrder2(text, 1, 0);
			}
			else
			{
				TextList.Add(new KeyValuePair<string, string>(NORMAL_TAG, text));
			}
			return TextList;
		}

		private void SplitByOrder2(string text, int tag1, int tag2)
		{
			List<string> list = SplitByTag(text, TAG_FORE[tag1], TAG_REAR[tag1]);
			if (!string.IsNullOrEmpty(list[0]))
			{
				// The before part holds no foreTag of this kind, since the first one was cut
				// there, so only the other tag kind is checked.
				if (list[0].Contains(TAG_FORE[tag2]) && list[0].Contains(TAG_REAR[tag2]))
				{
					SplitByOrder2(list[0], tag2, tag1);
				}
				else
				{
					TextList.Add(new KeyValuePair<string, string>(NORMAL_TAG, list[0]));
				}
			}
			if (!string.IsNullOrEmpty(list[1]))
			{
				TextList.Add(new KeyValuePair<string, string>(TAG_FORE[tag1], list[1]));
			}
			if (!string.IsNullOrEmpty(list[2]))
			{
				// Re-entering Split2 appends the remaining pairs to TextList, so its return value
				// is not needed here.
				Split2(list[2]);
			}
		}

		public List<KeyValuePair<string, string>> Split(string text)
		{
			// Starting at 0 means this call's pairs are inserted ahead of any pairs already in
			// TextList, while keeping text order among themselves.
			int count = 0;
			Split(text, ref count);
			return TextList;
		}

		private void Split(string text, ref int count)
		{
			if (text.Contains(TAG_FORE[0]) && text.Contains(TAG_REAR[0]))
			{
				SplitByOrder(text, ref count, 0, 1);
				return;
			}
			if (text.Contains(TAG_FORE[1]) && text.Contains(TAG_REAR[1]))
			{
				SplitByOrder(text, ref count, 1, 0);
				return;
			}
			TextList.Insert(count, new KeyValuePair<string, string>(NORMAL_TAG, text));
			count++;
		}

		private void SplitByOrder(string text, ref int count, int tag1, int tag2)
		{
			List<string> list = SplitByTag(text, TAG_FORE[tag1], TAG_REAR[tag1]);
			if (!string.IsNullOrEmpty(list[0]))
			{
				if (list[0].Contains(TAG_FORE[tag2]) && list[0].Contains(TAG_REAR[tag2]))
				{
					SplitByOrder(list[0], ref count, tag2, tag1);
				}
				else
				{
					TextList.Insert(count, new KeyValuePair<string, string>(NORMAL_TAG, list[0]));
					count++;
				}
			}
			if (!string.IsNullOrEmpty(list[1]))
			{
				TextList.Insert(count, new KeyValuePair<string, string>(TAG_FORE[tag1], list[1]));
				count++;
			}
			if (!string.IsNullOrEmpty(list[2]))
			{
				Split(list[2], ref count);
			}
		}

		public static List<KeyValuePair<string, string>> SplitText2MagWPair(string text)
		{
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			// For example "Img:a.png#hello" gives ("Img","a.png") and ("Txt","hello").
			string[] parts = text.Split('#');
			for (int i = 0; i < parts.Length; i++)
			{
				string[] typeID = GetTypeID(parts[i]);
				if (typeID != null && typeID.Length >= 2)
				{
					KeyValuePair<string, string> pair = new KeyValuePair<string, string>(typeID[0], typeID[1].Trim());
					list.Add(pair);
					continue;
				}
				int index = list.Count - 1;
				// A part after a '#' with no earlier pair keeps its '#' as text.
				if (i > 0 && index < 0)
				{
					KeyValuePair<string, string> pair = new KeyValuePair<string, string>("Txt", "#" + parts[i].TrimEnd());
					list.Add(pair);
					continue;
				}
				if (index >= 0 && list[index].Key == "Txt")
				{
					string continuation = "#" + parts[i].TrimEnd();
					// Restores the trailing spaces of the previous part, which was trimmed when
					// added; for example "a  #b" becomes "a" then "a  #b".
					for (int j = parts[i - 1].Length - 1; j >= 0; j--)
					{
						if (parts[i - 1][j] != ' ')
						{
							break;
						}
						continuation = " " + continuation;
					}
					list[index] = new KeyValuePair<string, string>("Txt", list[index].Value + continuation);
				}
				else if (!string.IsNullOrEmpty(parts[i]))
				{
					KeyValuePair<string, string> pair = new KeyValuePair<string, string>("Txt", parts[i].Trim());
					if (!string.IsNullOrEmpty(pair.Value))
					{
						list.Add(pair);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns null when no type prefix matches; a match without ':' gives a one-element array,
		/// which the caller treats as text.
		/// </summary>
		private static string[] GetTypeID(string text)
		{
			string[] result = null;
			for (int i = 0; i < TYPE_LIST.Length; i++)
			{
				if (text.StartsWith(TYPE_LIST[i]))
				{
					result = text.Split(':');
					break;
				}
			}
			return result;
		}

		public List<KeyValuePair<string, string>> TextList = new List<KeyValuePair<string, string>>();

		public const string IMG_TYPE = "Img";

		public const string MEDIA_TYPE = "Media";

		public const string TABLE_TYPE = "Table";

		public const string TEXT_TYPE = "Txt";

		private static string[] TYPE_LIST = new string[] { "Img", "Table", "Media" };

		public const string SUB_TAG = "<sub>";

		public const string SUP_TAG = "<sup>";

		public const string NORMAL_TAG = "<norm>";

		public static string[] TAG_FORE = new string[] { "<sub>", "<sup>" };

		public static string[] TAG_REAR = new string[] { "</sub>", "</sup>" };
	}
}
