/*
 * Loads user-facing captions from Language.xml into a static table and hands them out by key. Read
 * opens the file, looks up each caption tag named by the public constants, and stores its text
 * under that same name, with the vbCrLf marker turned into real line breaks. GetMessage then
 * returns the stored text, or an empty string for any key that was not loaded. Read must run
 * before GetMessage for any caption to appear, and it fills the shared table only once.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using PalmVein_Lib;

namespace PalmVein_Lib
{
	/// <summary>
	/// All members are static, so the single caption table is shared by every caller in the
	/// process.
	/// </summary>
	sealed class PvsLangFileAccessor
	{
		//===========================================================================
		// contant declaration area
		//===========================================================================
		//Caption
		public const string PVS_LANG_TITLE_CAP = "Title";
		/// <summary>
		/// Each value is both the XML tag name searched for in the file and the table key passed to
		/// GetMessage, so renaming one means renaming the tag in Language.xml as well.
		/// </summary>
		public const string PVS_LANG_ENROLL_BTN_CAP = "EnrollBtn";
		public const string PVS_LANG_VERIFY_BTN_CAP = "VerifyBtn";
		public const string PVS_LANG_IDENTIFY_BTN_CAP = "IdentifyBtn";
		public const string PVS_LANG_CANCEL_BTN_CAP = "CancelBtn";
		public const string PVS_LANG_EXIT_BTN_CAP = "ExitBtn";
		public const string PVS_LANG_ID_LBL_CAP = "IdLbl";
		public const string PVS_LANG_SELECT_FUNCTION_CAP = "SelectFunction";
		public const string PVS_LANG_ILLEGAL_ID_CAP = "IllegalId";
		public const string PVS_LANG_UNREGIST_CAP = "Unregist";
		public const string PVS_LANG_UNREGIST_ID_CAP = "UnRegistId";
		public const string PVS_LANG_DONT_MOVE_CAP = "DontMove";
		public const string PVS_LANG_HOLD_UP_CORRECT_CAP = "HoldUpCorrect";
		public const string PVS_LANG_BRING_CLOSE_CAP = "BringClose";
		public const string PVS_LANG_KEEP_AWAY_CAP = "KeepAway";
		public const string PVS_LANG_TAKE_PICTURE_CAP = "TakePicture";
		public const string PVS_LANG_MOVE_AWAY_CAP = "MoveAway";
		public const string PVS_LANG_AUTHENTICATING_CAP = "Authenticating";
		public const string PVS_LANG_BEFORE_TEST_HAND_CAP = "BeforeTestHand";
		public const string PVS_LANG_TEST_HAND_CAP = "TestHand";
		public const string PVS_LANG_RETRY_TEST_HAND_CAP = "RetryTestHand";
		public const string PVS_LANG_ENROLL_AGAIN_HAND_CAP = "AgainHand";
		public const string PVS_LANG_MESSAGEBOX_TITLE_NOMAL_CAP = "MsgNomalTitle";
		public const string PVS_LANG_MESSAGEBOX_TITLE_ERROR_CAP = "MsgErrorTitle";
		public const string PVS_LANG_ENROLL_CAP = "Enroll";
		public const string PVS_LANG_VERIFY_OK_CAP = "VerifyOk";
		public const string PVS_LANG_VERIFY_NG_CAP = "VerifyNg";
		public const string PVS_LANG_IDENTIFY_OK_CAP = "IdentifyOk";
		public const string PVS_LANG_IDENTIFY_NG_CAP = "IdentifyNg";
		public const string PVS_LANG_ENROLL_CANCEL_CAP = "EnrollCancel";
		public const string PVS_LANG_VERIFY_CANCEL_CAP = "VerifyCancel";
		public const string PVS_LANG_IDENTIFY_CANCEL_CAP = "IdentifyCancel";
		public const string PVS_LANG_ERROR_CAP = "Error";
		public const string PVS_LANG_ERROR_CODE_CAP = "ErrorCode";
		public const string PVS_LANG_TERMINATE_CAP = "Terminate";

		//ファイル名
		private const string PVS_LANG_FILE_NAME = "Language.xml";

		/// <summary>
		/// This is literal marker text, not a control character: wherever this word appears inside
		/// a caption it becomes a carriage return and line feed, so "Line1vbCrLfLine2" is returned
		/// as two lines.
		/// </summary>
		private const string PVS_LINE_FEED = "vbCrLf";

		//言語情報ハッシュテーブル
		static private Hashtable langTbl = new Hashtable();
		//===========================================================================
		// method_name :  Read
		// description :  Reading the language file and making language information acquisitionable
		// argument    :  void
		// return      :  void
		//===========================================================================
		static public void Read()
		{
			XmlElement rootElement;
			// The file name is relative, so it is resolved against the process's current
			// directory, which is not necessarily the executable's folder.
			XmlDocument document = new XmlDocument();

			//The language file is opened
			try
			{
				// On malformed XML, a missing file, denied access or an over-long path, Read
				// returns quietly and the table stays empty, so every later GetMessage call yields
				// an empty string; any other exception from Load reaches the caller.
				document.Load(PVS_LANG_FILE_NAME);
			}
			catch (XmlException e) { return; }
			catch (FileNotFoundException e) { return; }
			catch (UnauthorizedAccessException e) { return; }
			catch (PathTooLongException e) { return; }

			// A successfully loaded document has a root element, and captions are searched
			// anywhere beneath it, not only among its direct children.
			rootElement = document.DocumentElement;

			//Reading the various captions
			langTbl.Add(PVS_LANG_TITLE_CAP, GetXmlTagValue(rootElement, PVS_LANG_TITLE_CAP));
			// Hashtable.Add throws ArgumentException for a key that is already present and the
			// table is never cleared, so a second Read after a successful load stops at the Title
			// entry.
			langTbl.Add(PVS_LANG_ENROLL_BTN_CAP, GetXmlTagValue(rootElement, PVS_LANG_ENROLL_BTN_CAP));
			langTbl.Add(PVS_LANG_VERIFY_BTN_CAP, GetXmlTagValue(rootElement, PVS_LANG_VERIFY_BTN_CAP));
			langTbl.Add(PVS_LANG_IDENTIFY_BTN_CAP, GetXmlTagValue(rootElement, PVS_LANG_IDENTIFY_BTN_CAP));
			langTbl.Add(PVS_LANG_CANCEL_BTN_CAP, GetXmlTagValue(rootElement, PVS_LANG_CANCEL_BTN_CAP));
			langTbl.Add(PVS_LANG_EXIT_BTN_CAP, GetXmlTagValue(rootElement, PVS_LANG_EXIT_BTN_CAP));
			langTbl.Add(PVS_LANG_ID_LBL_CAP, GetXmlTagValue(rootElement, PVS_LANG_ID_LBL_CAP));
			langTbl.Add(PVS_LANG_SELECT_FUNCTION_CAP, GetXmlTagValue(rootElement, PVS_LANG_SELECT_FUNCTION_CAP));
			langTbl.Add(PVS_LANG_ILLEGAL_ID_CAP, GetXmlTagValue(rootElement, PVS_LANG_ILLEGAL_ID_CAP));
			langTbl.Add(PVS_LANG_UNREGIST_CAP, GetXmlTagValue(rootElement, PVS_LANG_UNREGIST_CAP));
			langTbl.Add(PVS_LANG_UNREGIST_ID_CAP, GetXmlTagValue(rootElement, PVS_LANG_UNREGIST_ID_CAP));
			langTbl.Add(PVS_LANG_DONT_MOVE_CAP, GetXmlTagValue(rootElement, PVS_LANG_DONT_MOVE_CAP));
			langTbl.Add(PVS_LANG_HOLD_UP_CORRECT_CAP, GetXmlTagValue(rootElement, PVS_LANG_HOLD_UP_CORRECT_CAP));
			langTbl.Add(PVS_LANG_BRING_CLOSE_CAP, GetXmlTagValue(rootElement, PVS_LANG_BRING_CLOSE_CAP));
			langTbl.Add(PVS_LANG_KEEP_AWAY_CAP, GetXmlTagValue(rootElement, PVS_LANG_KEEP_AWAY_CAP));
			langTbl.Add(PVS_LANG_TAKE_PICTURE_CAP, GetXmlTagValue(rootElement, PVS_LANG_TAKE_PICTURE_CAP));
			langTbl.Add(PVS_LANG_MOVE_AWAY_CAP, GetXmlTagValue(rootElement, PVS_LANG_MOVE_AWAY_CAP));
			langTbl.Add(PVS_LANG_AUTHENTICATING_CAP, GetXmlTagValue(rootElement, PVS_LANG_AUTHENTICATING_CAP));
			langTbl.Add(PVS_LANG_BEFORE_TEST_HAND_CAP, GetXmlTagValue(rootElement, PVS_LANG_BEFORE_TEST_HAND_CAP));
			langTbl.Add(PVS_LANG_TEST_HAND_CAP, GetXmlTagValue(rootElement, PVS_LANG_TEST_HAND_CAP));
			langTbl.Add(PVS_LANG_RETRY_TEST_HAND_CAP, GetXmlTagValue(rootElement, PVS_LANG_RETRY_TEST_HAND_CAP));
			langTbl.Add(PVS_LANG_ENROLL_AGAIN_HAND_CAP, GetXmlTagValue(rootElement, PVS_LANG_ENROLL_AGAIN_HAND_CAP));
			langTbl.Add(PVS_LANG_MESSAGEBOX_TITLE_NOMAL_CAP, GetXmlTagValue(rootElement, PVS_LANG_MESSAGEBOX_TITLE_NOMAL_CAP));
			langTbl.Add(PVS_LANG_MESSAGEBOX_TITLE_ERROR_CAP, GetXmlTagValue(rootElement, PVS_LANG_MESSAGEBOX_TITLE_ERROR_CAP));
			langTbl.Add(PVS_LANG_ENROLL_CAP, GetXmlTagValue(rootElement, PVS_LANG_ENROLL_CAP));
			langTbl.Add(PVS_LANG_VERIFY_OK_CAP, GetXmlTagValue(rootElement, PVS_LANG_VERIFY_OK_CAP));
			langTbl.Add(PVS_LANG_VERIFY_NG_CAP, GetXmlTagValue(rootElement, PVS_LANG_VERIFY_NG_CAP));
			langTbl.Add(PVS_LANG_IDENTIFY_OK_CAP, GetXmlTagValue(rootElement, PVS_LANG_IDENTIFY_OK_CAP));
			langTbl.Add(PVS_LANG_IDENTIFY_NG_CAP, GetXmlTagValue(rootElement, PVS_LANG_IDENTIFY_NG_CAP));
			langTbl.Add(PVS_LANG_ENROLL_CANCEL_CAP, GetXmlTagValue(rootElement, PVS_LANG_ENROLL_CANCEL_CAP));
			langTbl.Add(PVS_LANG_VERIFY_CANCEL_CAP, GetXmlTagValue(rootElement, PVS_LANG_VERIFY_CANCEL_CAP));
			langTbl.Add(PVS_LANG_IDENTIFY_CANCEL_CAP, GetXmlTagValue(rootElement, PVS_LANG_IDENTIFY_CANCEL_CAP));
			langTbl.Add(PVS_LANG_ERROR_CAP, GetXmlTagValue(rootElement, PVS_LANG_ERROR_CAP));
			langTbl.Add(PVS_LANG_TERMINATE_CAP, GetXmlTagValue(rootElement, PVS_LANG_TERMINATE_CAP));
			// A tag that is missing from the file is still added, with an empty string as its
			// value.
			langTbl.Add(PVS_LANG_ERROR_CODE_CAP, GetXmlTagValue(rootElement, PVS_LANG_ERROR_CODE_CAP));
		}
		//===========================================================================
		// method_name :  GetXmlTagValue
		// description :  Acquire the value of the specified tag
		// argument    :  element              The element of XML
		// argument    :  tagName              tag name
		// return      :  String,              The acquired value
		//===========================================================================
		static private string GetXmlTagValue(XmlElement element, string tagName)
		{
			// Returned unchanged when the element is null, the tag name is empty, no such tag
			// exists or the tag has no child node.
			string retStr = "";
			XmlNode selectNode;
			XmlNode valueNode;

			if ((element != null) && !string.IsNullOrEmpty(tagName))
			{
				// Matches descendants at any depth and keeps only the first match in document
				// order, so a repeated tag later in the file is ignored.
				selectNode = element.GetElementsByTagName(tagName).Item(0);
				if (selectNode != null)
				{
					// Only the first child node is read; for <Title>Palm</Title> that is the text
					// node holding Palm, and an empty <Title/> has no child and yields an empty
					// string.
					valueNode = selectNode.FirstChild;
					if (valueNode != null)
					{
						retStr = valueNode.Value.Replace(PVS_LINE_FEED, "\r\n");
					}
				}
			}

			return retStr;
		}
		//===========================================================================
		// method_name :  GetMessage
		// description :  Acquire the message from the specified messageID
		// argument    :  messageID,           messageID
		// return      :  String,              The acquired message
		//===========================================================================
		static public string GetMessage(string messageId)
		{
			string retStr = "";
			// The lookup is case-sensitive, so "title" does not find the Title entry; a null,
			// empty or unknown id returns an empty string rather than null.
			if (!string.IsNullOrEmpty(messageId) && (langTbl.ContainsKey(messageId) == true))
			{
				retStr = (string)langTbl[messageId];
			}
			return retStr;
		}
	}
}
