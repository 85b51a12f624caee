/*
 * Builds fragments of Graphviz DOT text that draw a PR program as a graph. Each block method turns
 * one PR's packed type and value words into an HTML-like table node, plus edges to the PRs it
 * leads to; the event methods add source nodes for on/off events, capture, compare and E-CAM. All
 * of them share the bloackMode array, which counts references to and definitions of each PR
 * number. The code needs ResetEmptyBloack called first, then the block and event methods, and
 * EmptyBloack last, so that PRs that are pointed at but never drawn still get a plain placeholder
 * node.
 */
namespace PelreLin.DranoVel.Solradex.Function.Pr {
	using System;
	/// <summary>
	/// 使用PR輸出處理作圖流程的類別
	/// </summary>
	internal class SolradexPrGraphViz {
		/// <summary>
		/// read me
		/// https://graphviz.gitlab.io/_pages/doc/info/
		/// </summary>
		#region 字串常數
		/// <summary>
		/// graphviz使用的屬性字串：背景暗色
		/// </summary>
		private const string PR_BGCOLOR = "BGCOLOR=\"#474443\"";

		/// <summary>
		/// graphviz使用的屬性字串：文字淡色
		/// </summary>
		private const string PR_TEXT_COLOR = "COLOR=\"#B6B6B7\"";

		/// <summary>
		/// PR方塊共用的框線和底色
		/// </summary>
		private const string PR_FRAME = "<TABLE BORDER=\"1\" CELLBORDER=\"0\" CELLSPACING=\"0\" CELLPADDING=\"4\" " + PR_BGCOLOR + ">";
		#endregion

		/// <summary>
		/// graph的全文
		/// </summary>
		private static string m_strSource;

		/// <summary>
		/// 輸出png檔的路徑
		/// </summary>
		private static string m_strImagePath;

		/// <summary>
		/// 是否輸出完整的TriggerList內容
		/// true為輸出完整，false為輸出簡略
		/// </summary>
		private static bool m_bDisplayDetail;

		/// <summary>
		/// 判斷是否要輸出outputTriggerPr、statementTriggerPr的門檻，不能小於1
		/// 設0沒有意義，設成負數有bug
		/// </summary>
		private const int TRIGGER_PR_COUNT = 2;

		/// <summary>
		/// Highest PR number the graph can address; every index written into bloackMode must lie in
		/// 0..prMax.
		/// </summary>
		private int prMax;

		/// <summary>
		/// Per-PR bookkeeping: starts at -1 after reset, gains 1 for each incoming edge and 2048
		/// when the PR's own block is drawn, so a value in 0..255 means referenced but not drawn.
		/// </summary>
		private int[] bloackMode;

		/// <summary>
		/// Sizes bloackMode to prMax + 1 so PR numbers 0..prMax are valid indices; with the default
		/// 99 that is 100 slots, and Pr_63 from the event methods still fits.
		/// </summary>
		internal SolradexPrGraphViz(int prMax = 99) {
			this.prMax = prMax;
			// The array starts at 0, not -1, so EmptyBloack called before ResetEmptyBloack would
			// emit a placeholder for every index.
			bloackMode = new int[this.prMax + 1];
		}
		
		/// <summary>
		/// Must run before any block or event method, because their counts are relative to -1; an
		/// entry never touched stays at -1 and is skipped by EmptyBloack.
		/// </summary>
		public void ResetEmptyBloack() {
			for (int i = 0; i < bloackMode.Length; i++) {
				bloackMode[i] = -1;
			}
		}
		
		/// <summary>
		/// Emits a bare node, with only its PR number, for every PR that some edge points at but
		/// whose block was never drawn. Example: a jump to PR#7 with no block for PR#7 leaves -1 +
		/// 1 = 0, so Pr_7 is emitted; a drawn PR#7 with one reference holds -1 + 2048 + 1 = 2048
		/// and is skipped.
		/// </summary>
		public string EmptyBloack() {
			string str = "\n";
			for (int i = 0; i < bloackMode.Length; i++) {
				// The upper bound 256 separates reference-only counts from entries that received
				// the 2048 of a drawn block.
				if ((bloackMode[i] >= 0) && (bloackMode[i] < 256)) {
					str = str + "\n" + "Pr_" + i.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + i.ToString() + "\", label=<";
					str += PR_FRAME;
					str = str + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + i.ToString() + "</FONT></TD></TR>";
					str += "\n" + " </TABLE>>];";
				}
			}
			return str;
		}

		/// <summary>
		/// Draws the two record nodes for the four on events and four off events, then links each
		/// event to the PR given by one nibble of up or down.
		/// </summary>
		public string GetOnOffEventsBlockText(int up, int down) {
			string strText = "\n" + " OnEvents[width=1.2 color=\"#6D893D\" style=\"bold\" label=\"<on1>Event1 On|<on2>Event2 On |<on3>Event3 On |<on4>Event4 On\" , href=\"#Event_On\"];";
			strText = strText + "\n" + " OffEvents[width=1.2 color=\"#036F99\" style=\"bold\" label=\"<off1>Event1 Off |<off2>Event2 Off |<off3>Event3 Off |<off4> Event4 Off\" , href=\"#Event_Off\"];";
			// Event targets are offset by 50, so nibble values 1..13 address Pr_51..Pr_63.
			int iAdjust = 50;
			for (int i = 0; i < 4; i++) {
				// Nibble i of the word is event i + 1's target. Example: up = 0x0021 gives nibble
				// 1 for event 1 and nibble 2 for event 2, which link to Pr_51 and Pr_52.
				int v1 = up >> (i * 4) & 0x0F;
				// Nibbles 0, 14 and 15 produce no edge and no reference count.
				if ((v1 > 0) & (v1 < 14)) {      //有效的
					bloackMode[v1 + iAdjust]++;
					strText = strText + "\n" + " OnEvents:on" + (i + 1).ToString() + "->Pr_" + (v1 + iAdjust).ToString() + "[style=bold color=\"#6D893D\" fontcolor=\"#6D893D\" label=\"" + (i + 1).ToString() + "\"];";
				}
				int v2 = down >> (i * 4) & 0x0F;
				if ((v2 > 0) & (v2 < 14)) {      //有效的
					bloackMode[v2 + iAdjust]++;
					strText = strText + "\n" + " OffEvents:off" + (i + 1).ToString() + "->Pr_" + (v2 + iAdjust).ToString() + "[style=bold color=\"#036F99\" fontcolor=\"#036F99\" label=\"" + (i + 1).ToString() + "\"]";
					strText = strText + ";";
				}
			}
			return strText;
		}

		/// <summary>
		/// Draws the Capture source node, optionally listing the write and statement trigger PRs,
		/// and always links it to Pr_50, counting that reference.
		/// </summary>
		public string GetCaptureEventBlockText(int value, int[] prTriggerList, int prTriggerCount) {
			string strText = "\n" + " Capture [shape=none, width=1.2, margin=0, fontsize=12, style=bold, label=<";
			strText = strText + "\n" + " <TABLE BORDER=\"1\" CELLBORDER=\"0\" CELLSPACING=\"0\" CELLPADDING=\"4\"  BGCOLOR=\"#474443\">";
			strText = strText + "\n" + " <TR><TD BGCOLOR=\"#B6B6B7\"><FONT COLOR=\"#474443\" fontname=\"Arial\">       Capture      </FONT></TD></TR>";
			// In detail mode, the Write row lists the PRs with positive trigger entries and the
			// Statement row lists those with negative ones.
			if (m_bDisplayDetail) {
				strText = strText + "\n" + " <TR><TD BGCOLOR=\"#9BD3F3\">Write<BR/>";
				strText = strText + TriggerListTostring(prTriggerList, prTriggerCount, "<BR/>", true);
				strText = strText + "\n" + " </TD></TR>";
				strText = strText + "\n" + " <TR><TD BGCOLOR=\"#BC9B9C\">Statement<BR/>";
				strText = strText + TriggerListTostring(prTriggerList, prTriggerCount, "<BR/>", false);
				strText = strText + "\n" + " </TD></TR>";
			}
			strText = strText + "\n" + " </TABLE>>];";
			bloackMode[50]++;
			strText = strText + "\n" + " Capture->Pr_50" + "[style=dashed color=\"#474443\"];" + "\n";
			return strText;
		}

		/// <summary>
		/// Same layout as the capture node, but labelled Compare and always linked to Pr_45.
		/// </summary>
		public string GetCompareEventBlockText(int value, int[] prTriggerList, int prTriggerCount) {
			string strText = "\n" + " Compare [shape=none, width=1.2, margin=0, fontsize=12, style=bold, label=<";
			strText = strText + "\n" + " <TABLE BORDER=\"1\" CELLBORDER=\"0\" CELLSPACING=\"0\" CELLPADDING=\"4\"  BGCOLOR=\"#474443\">";
			strText = strText + "\n" + " <TR><TD BGCOLOR=\"#B6B6B7\"><FONT COLOR=\"#474443\" fontname=\"Arial\">      Compare     </FONT></TD></TR>";
			if (m_bDisplayDetail) {
				strText = strText + "\n" + " <TR><TD BGCOLOR=\"#9BD3F3\">Write<BR/>";
				strText = strText + TriggerListTostring(prTriggerList, prTriggerCount, "<BR/>", true);
				strText = strText + "\n" + " </TD></TR>";
				strText = strText + "\n" + " <TR><TD BGCOLOR=\"#BC9B9C\">Statement<BR/>";
				strText = strText + TriggerListTostring(prTriggerList, prTriggerCount, "<BR/>", false);
				strText = strText + "\n" + " </TD></TR>";
			}
			strText = strText + "\n" + " </TABLE>>];";
			bloackMode[45]++;
			strText = strText + "\n" + " Compare->Pr_45" + "[style=dashed color=\"#474443\"]" + ";";
			return strText;
		}

		/// <summary>
		/// Draws the E-CAM source node, then one dashed edge per target PR, each labelled with
		/// every trigger PR that selects that target.
		/// </summary>
		public string GetECamEventBlockText(int value, int[] prTriggerList, int prTriggerCount) {
			string strText = "";
			try {
				strText += "\n" + " ECam [shape=none, width=1.2, margin=0, fontsize=12, style=bold, label=<";
				strText = strText + "\n" + " <TABLE BORDER=\"1\" CELLBORDER=\"0\" CELLSPACING=\"0\" CELLPADDING=\"4\"  BGCOLOR=\"#474443\">";
				strText = strText + "\n" + " <TR><TD BGCOLOR=\"#B6B6B7\"><FONT COLOR=\"#474443\" fontname=\"Arial\">       E_CAM     </FONT></TD></TR>";
				if (m_bDisplayDetail) {
					strText = strText + "\n" + " <TR><TD BGCOLOR=\"#9BD3F3\">Write<BR/>";
					strText = strText + TriggerListTostring(prTriggerList, prTriggerCount, "<BR/>", true);
					strText = strText + "\n" + " </TD></TR>";
					strText = strText + "\n" + " <TR><TD BGCOLOR=\"#BC9B9C\">Statement<BR/>";
					strText = strText + TriggerListTostring(prTriggerList, prTriggerCount, "<BR/>", false);
					strText = strText + "\n" + " </TD></TR>";
				}
				strText = strText + "\n" + " </TABLE>>];";

				int iAxis;
				string sLink;
				string[] sAxis = new string[100];
				string[] sLink1 = new string[100];
				// Index 0 of the trigger list is skipped, and only positive entries select a
				// target.
				for (int i = 1; i < prTriggerCount; i++) {
					if (prTriggerList[i] > 0) {
						// Bits 16..23 of the entry are the target PR. Example: entries [3] =
						// 0x050000 and [7] = 0x050001 both give 5, so sAxis[5] becomes "PR#3,
						// PR#7".
						iAxis = (prTriggerList[i] & 0xff0000) >> 16;
						if (string.IsNullOrEmpty(sAxis[iAxis])) {
							sAxis[iAxis] += "PR#" + i.ToString();
						} else {
							sAxis[iAxis] += ", " + "PR#" + i.ToString();
						}
						if (iAxis > 0) {
							// The link text is rebuilt on every hit, so the stored edge always
							// carries the full accumulated label for that target.
							sLink1[iAxis] = "\n" + " ECam->Pr_" + iAxis.ToString() + "[style=dashed color=\"#474443\" fontcolor=\"#474443\" label=\"" + sAxis[iAxis] + "\"";
						}
					}
				}
				// Only targets below prTriggerCount are emitted. These edges do not touch
				// bloackMode, so an undrawn target gets no placeholder from them.
				for (int i = 1; i < prTriggerCount; i++) {
					if (!string.IsNullOrEmpty(sLink1[i])) {
						strText = strText + sLink1[i] + "];";
					}
				}
			} catch {
			}
			return strText;
		}

		/// <summary>
		/// 將PR互相連動的List結構ToString
		/// </summary>
		/// <param name="prTriggerList"></param>
		/// <param name="prTriggerCount"></param>
		/// <param name="lineSymbol"></param>
		/// <returns></returns>
		private string TriggerListTostring(int[] prTriggerList, int prTriggerCount, string lineSymbol, bool real) {
			string strText = "";
			try {
				int cnt = 0;
				for (int i = 1; i < prTriggerCount; i++) {
					if (real && prTriggerList[i] > 0) {
						// Numbers below 10 are zero-padded to two digits.
						if (i < 10) {
							strText = strText + "PR#0" + i.ToString() + ", ";
						} else {
							strText = strText + "PR#" + i.ToString() + ", ";
						}
						if (++cnt == TRIGGER_PR_COUNT) {           //大於2個換下一行
							strText = strText + lineSymbol;
							cnt = 0;
						}
					} else if (!real && prTriggerList[i] < 0) {
						if (i < 10) {
							strText = strText + "PR#0" + i.ToString() + ", ";
						} else {
							strText = strText + "PR#" + i.ToString() + ", ";
						}
						if (++cnt == TRIGGER_PR_COUNT) {           //大於2個換下一行
							strText = strText + lineSymbol;
							cnt = 0;
						}
					}
				}
			} catch {
			}
			return strText;
		}

		private static string m_strPrModeBGColor = " BGCOLOR=\"#FFDD66\"";
		private static string m_strPrPara1BGColor = " BGCOLOR=\"#FFCC99\"";
		private static string m_strPrPara2BGColor = " BGCOLOR=\"#CCCCFF\"";

		
		/// <summary>
		/// Draws a Homing block. The low byte of type is the PR to run afterwards and bit 28 adds
		/// "(B)". homeX picks the homing mode name, and its low byte, in hex, prefixes the label.
		/// </summary>
		public string GetHomingBlockText(int index, int type, int value, int homeX, int homeY, string strSpd1, string strSpd2) {
			int iType = type & 0xFF;
			string onoff = ((type & 0x10000000) > 0) ? "(B)" : "";
			string str = ((homeX & 0xFF).ToString("X") + ":");
			string homeXString;
			switch (homeX) {
			case 0: homeXString = "PL"; break;
			case 1: homeXString = "NL"; break;
			case 2: case 6: homeXString = "F_ORG"; break;
			case 3: case 7: homeXString = "R_ORG"; break;
			case 4: homeXString = "F_Z"; break;
			case 5: homeXString = "R_Z"; break;
			case 8: homeXString = "CUR"; break;
			case 9: homeXString = "F_BUMP"; break;
			case 10: homeXString = "R_BUMP"; break;
			// An unknown homeX returns an empty fragment before bloackMode is touched, so the PR
			// is neither drawn nor marked as drawn, and a reference to it becomes a placeholder.
			default: return "";
			}
			// && binds tighter than ||, so the red Z is appended when (homeX is not 4, 5 or 8 and
			// homeY is 0) or (homeY is 1 and homeX is not 9 or 10). Example: homeX 2, homeY 0
			// gives "2:F_ORG" plus a red Z.
			if ((homeX != 4) && (homeX != 5) && (homeX != 8) && (homeY == 0) || (homeY == 1) && (homeX != 9) && (homeX != 10)) {
				str = str + homeXString + "<FONT COLOR=\"red\">Z</FONT>";
			} else {
				// Otherwise the last underscore-separated part is shown in red. Example: homeX 4
				// gives "4:F_" with a red "Z", and homeX 8 gives a red "CUR".
				string[] ary = homeXString.Split('_');

				if (ary.Length == 1) {
					str = str + "<FONT COLOR=\"red\">" + ary[0] + "</FONT>";
				} else {
					int iii;
					for (iii = 0; iii < (ary.Length - 1); iii++) {
						str = str + ary[iii] + "_";
					}
					str = str + "<FONT COLOR=\"red\">" + ary[iii] + "</FONT>";
				}
			}
			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Home_0\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#38917D\"><FONT fontname=\"Arial\" Style=\"Bold\" COLOR=\"white\">Homing</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#A1D5CD\"><FONT fontname=\"Arial\" Style=\"Bold\" COLOR=\"black\">" + str + "</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" Style=\"Bold\" COLOR=\"black\">Offset=" + value.ToString() + "</FONT>";
			if (m_bDisplayDetail) {
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" Style=\"Bold\" COLOR=\"black\">PR#" + iType.ToString() + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" Style=\"Bold\" COLOR=\"black\">Speed1=" + strSpd1 + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" Style=\"Bold\" COLOR=\"black\">Speed2=" + strSpd2 + "</FONT>";
			}
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			// A next-PR value of 0 draws no edge; any other value must be at most prMax.
			if (iType > 0) {
				bloackMode[iType]++;
				strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + iType.ToString() + "[style=bold color=\"#38917D\"];";
			}
			return strText;
		}
		
		/// <summary>
		/// Draws a constant-speed block from bits 4..7 of type: bit 0 adds "(I)", bit 1 links to
		/// the following PR, and bit 2 selects PPS units.
		/// </summary>
		public string GetBuildConstantSpeedBlockText(int index, int type, int value, string strAcc, string strDec, string strDel) {
			int vType = (type >> 4) & 0xF;
			string onoff = ((vType & 0x1) > 0) ? "(I)" : "";
			bool bNext1 = (vType & 0x2) > 0;
			bool isPPS = (vType & 0x4) > 0;
			string strMode = isPPS ? " PPS" : " rpm";
			// In rpm mode the raw value is in tenths. Example: 1234 shows as "123.4 rpm"; with the
			// PPS bit set it shows as "1234 PPS".
			double spd = value * (isPPS ? 1 : 0.1);
			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#714588\"><FONT fontname=\"Arial\" COLOR=\"white\">Speed</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#BFA1CA\"><FONT fontname=\"Arial\" COLOR=\"black\">DLY=" + strDel + " ms</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + spd.ToString() + strMode + "</FONT>";
			if (m_bDisplayDetail) {
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Acc=" + strAcc + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Dec=" + strDec + "</FONT>";
			}
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			// The next link writes bloackMode[index + 1], so index must be below prMax when bit 1
			// is set.
			if (bNext1) {
				bloackMode[index + 1]++;
				strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + (index + 1).ToString() + ";";
			}
			return strText;
		}

		/// <summary>
		/// Draws a position block with no outgoing edge. Bits 4..7 of type give "(I)" from bit 0,
		/// "(O)" from bit 1, and the move kind from bits 2..3.
		/// </summary>
		public string GetPositionBlockText(int index, int type, int value, string strAcc, string strDec, string strSpd, string strDel) {
			int vType = (type >> 4) & 0xF;
			string onoff = ((vType & 0x1) > 0) ? "(I)" : "";
			string onoff2 = ((vType & 0x2) > 0) ? "(O)" : "";
			int v1 = (vType & 0xC) >> 2;
			// The two mode bits are spelled as a two-digit string and then renamed. Example: type
			// 0x90 gives vType 9, so "(I)" and mode bits 10, shown as INC.
			string v2 = ((v1 & 0x2) >> 1).ToString() + (v1 & 0x1).ToString();
			if (v2 == "00") {
				v2 = "ABS";
			} else if (v2 == "01") {
				v2 = "REL";
			} else if (v2 == "10") {
				v2 = "INC";
			} else if (v2 == "11") {
				v2 = "CAP";
			}

			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + onoff2 + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#1D4497\"><FONT fontname=\"Arial\" COLOR=\"white\">Position</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#A5B9DF\"><FONT fontname=\"Arial\" COLOR=\"black\">DLY=" + strDel + " ms</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + value.ToString() + " PUU</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + v2 + "</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + strSpd + "rpm</FONT>";
			if (m_bDisplayDetail) {
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Acc=" + strAcc + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Dec=" + strDec + "</FONT>";
			}
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			return strText;
		}

		/// <summary>
		/// Same node as the position block, but it always links to the following PR and counts that
		/// reference, so index must be below prMax.
		/// </summary>
		public string GetMultiPositionBlockText(int index, int type, int value, string strAcc, string strDec, string strSpd, string strDel) {
			int vType = (type >> 4) & 0xF;
			string onoff = ((vType & 0x1) > 0) ? "(I)" : "";
			string onoff2 = ((vType & 0x2) > 0) ? "(O)" : "";
			int v1 = (vType & 0xC) >> 2;
			string v2 = ((v1 & 0x2) >> 1).ToString() + (v1 & 0x1).ToString();
			if (v2 == "00") {
				v2 = "ABS";
			} else if (v2 == "01") {
				v2 = "REL";
			} else if (v2 == "10") {
				v2 = "INC";
			} else if (v2 == "11") {
				v2 = "CAP";
			}
			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + onoff2 + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#1D4497\"><FONT fontname=\"Arial\" COLOR=\"white\">Position</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#A5B9DF\"><FONT fontname=\"Arial\" COLOR=\"black\">DLY=" + strDel + " ms</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + value.ToString() + " PUU</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + v2 + "</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + strSpd + "rpm</FONT>";
			if (m_bDisplayDetail) {
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Acc=" + strAcc + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Dec=" + strDec + "</FONT>";
			}
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			bloackMode[index + 1]++;
			strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + (index + 1).ToString() + ";";
			return strText;
		}
		
		/// <summary>
		/// Returns an empty string, so this PR adds nothing to the graph and stays unmarked in
		/// bloackMode.
		/// </summary>
		public string GetInterpolationBlockText(int index, int type, int value) {
			return "";
		}
		
		/// <summary>
		/// Returns an empty string, leaving the PR undrawn; a reference to it still yields a
		/// placeholder.
		/// </summary>
		public string GetFeedRateBlockText(int index, int type, int value) {
			return "";
		}
		
		/// <summary>
		/// Draws a jump block that shows its delay and target, and always links to PR value, which
		/// must lie in 0..prMax.
		/// </summary>
		public string GetJumpBlockText(int index, int type, int value, string strDelay) {
			string onoff = (((type >> 4 & 0xF) & 0x1) > 0) ? "(I)" : "";
			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#D37128\"><FONT fontname=\"Arial\" COLOR=\"white\">Jump</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#ECBF9E\"><FONT fontname=\"Arial\" COLOR=\"black\">DLY=" + strDelay + " ms</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">PR#" + value.ToString() + "</FONT>";

			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			bloackMode[value]++;
			strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + value.ToString() + ";";
			return strText;
		}

		/// <summary>
		/// Draws a write block. Bits 24..27 of type hold the destination kind in their low two bits
		/// and the source kind in their upper two bits. Bits 4..7 carry "(I)" from bit 0, the next
		/// link from bit 1 and "(R)" from bit 2.
		/// </summary>
		public string GetWriteParameterBlockText(int index, int type, int value, string strDel, string strValueText) {
			int v1 = (type >> 24) & 0xF;
			int v2 = v1 & 0x3;
			string sType = string.Empty;
			switch (v2) {
			// Parameter destination: group from bits 16..19 and a three-digit number from bits
			// 8..15. Example: type 0x00010230 gives "P1.002", with "(I)" and a next link from the
			// nibble 3.
			case 0: sType = "P" + ((type >> 16) & 0xF).ToString() + "." + ((type >> 8) & 0xFF).ToString("000"); break;
			// Array destination: index from bits 8..19. Destination kinds 2 and 3 leave the name
			// empty, so only "=value" is shown.
			case 1: sType = "Arr[" + ((type >> 8) & 0xFFF).ToString() + "]"; break;
			default: break;
			}

			int vType = (v1 >> 2) & 0x3;
			string sValueHint = string.Empty;
			switch (vType) {
			// A constant source shows the caller's text for parameter destinations and the raw
			// number otherwise.
			case 0: if (v2 == 0) { sValueHint = strValueText; } else { sValueHint = value.ToString(); } break;
			// A parameter source unpacks value the same way on a smaller scale. Example: 0x105
			// gives "P1.005".
			case 1: sValueHint = "P" + ((value >> 8) & 0xF).ToString() + "." + (value & 0xFF).ToString("000"); break;
			case 2: sValueHint = "Arr[" + (value).ToString() + "]"; break;
			case 3: sValueHint = "Mon[" + (value).ToString() + "]"; break;
			}
			int v2_ = (type >> 4) & 0xF;
			bool bNext1 = (v2_ & 0x2) > 0;
			string onoff = ((v2_ & 0x1) > 0) ? "(I)" : "";
			string onoff2 = ((v2_ & 0x4) > 0) ? "(R)" : "";

			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + onoff2 + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#0883C3\"><FONT fontname=\"Arial\" COLOR=\"white\">Write</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#9BD3F3\"><FONT fontname=\"Arial\" COLOR=\"black\">DLY=" + strDel + " ms</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + sType + "=" + sValueHint + "</FONT>";
			
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			// The next link requires index below prMax.
			if (bNext1) {
				bloackMode[index + 1]++;
				strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + (index + 1).ToString() + ";";
			}
			return strText;
		}
		
		/// <summary>
		/// Draws an index-position block showing the target over strPUU and a direction from bits
		/// 2..3 of the type nibble. Direction value 3 leaves the text empty, and the speed is
		/// always labelled rpm.
		/// </summary>
		public string GetIndexPositionBlockText(int index, int type, int value, string strAcc, string strDec, string strSpd, string strDel, string strPUU) {
			int v1 = (type >> 24) & 0xF;
			int vType = (type >> 4) & 0xF;
			string onoff = ((type >> 4 & 0xF & 0x1) > 0) ? "(I)" : "";
			string onoff2 = ((vType & 0x2) > 0) ? "(O)" : "";
			int v1_ = (vType & 0xC) >> 2;
			string sDir = string.Empty;
			if (v1_ == 0) {
				sDir = "[0]Forward";
			} else if (v1_ == 1) {
				sDir = "[1]Reverse";
			} else if (v1_ == 2) {
				sDir = "[2]Shortest";
			}
			// Bit 2 of bits 24..27 decides whether the following PR is linked and counted.
			bool isPPS = (v1 & (0x1 << 2)) > 0;
			string strMode = " rpm";

			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + onoff2 + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#1D4497\"><FONT fontname=\"Arial\" COLOR=\"white\">Index Position</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#A5B9DF\"><FONT fontname=\"Arial\" COLOR=\"black\">DLY=" + strDel + " ms</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">" + value + " / " + strPUU + " PUU</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Dir=" + sDir + "</FONT>";
			if (m_bDisplayDetail) {
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Speed=" + strSpd + strMode + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Acc=" + strAcc + "</FONT>";
				strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Dec=" + strDec + "</FONT>";
			}
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			if (isPPS) {
				bloackMode[index + 1]++;
				strText = strText + "\n" + " Pr_" + index.ToString() + "->Pr_" + (index + 1).ToString() + ";";
			}
			return strText;
		}

		/// <summary>
		/// Draws a statement block and its branches. ifTarget is a hex string whose low byte is the
		/// true target and whose next byte is the false target; 255 means the following PR, and
		/// anything above prMax draws no branch.
		/// </summary>
		public string GetStatementBlockText(int index, int type, int value, int statementIndex, string ifTarget, double tTime) {
			int vType = (type >> 4) & 0xF;
			string onoff = ((vType & 0x1) > 0) ? "(I)" : "";
			bool bNext1 = (vType & 0x2) > 0;
			bloackMode[index] += 2048;
			string strText = "\n" + "Pr_" + index.ToString() + " [shape=none, margin=0, fontsize=11, href=\"#Pr_" + index.ToString() + "\", label=<";
			strText += PR_FRAME;
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#474443\"><FONT COLOR=\"#B6B6B7\">PR#" + index.ToString() + onoff + "</FONT></TD></TR>";
			strText += "\n" + "<TR><TD BGCOLOR=\"#A93033\"><FONT fontname=\"Arial\" COLOR=\"white\">Statement</FONT></TD></TR>";
			strText = strText + "\n" + "<TR><TD BGCOLOR=\"#BC9B9C\"><FONT fontname=\"Arial\" COLOR=\"black\">S" + statementIndex.ToString() + "</FONT>";
			strText = strText + "\n" + "<BR/><FONT fontname=\"Arial\" COLOR=\"black\">Exe.Time=" + tTime.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "us</FONT>";
			strText += "\n" + "</TD></TR>";
			strText += "\n" + "</TABLE>>];";
			bool out1 = false;
			bool out2 = false;
			// An empty ifTarget skips branching. A non-hex string makes int.Parse throw, and
			// nothing here catches it.
			if (ifTarget.Length > 0) {
				int v1 = int.Parse(ifTarget, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
				int trueIndex = (v1) & 0xFF;
				int falseIndex = (v1 >> 8) & 0xFF;

				// Example: "FF0A" parses to 0xFF0A, so true goes to PR 10 and false, 255, goes to
				// index + 1.
				if (trueIndex == 255) {
					trueIndex = index + 1;
				}
				if (trueIndex <= prMax) {
					out1 = true;
					bloackMode[trueIndex]++;
					strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + trueIndex.ToString() + "[label=true];";
				}

				if (falseIndex == 255) {
					falseIndex = index + 1;
				}
				if (falseIndex <= prMax) {
					out2 = true;
					bloackMode[falseIndex]++;
					strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + falseIndex.ToString() + "[style=dashed, label=false];";
				}
			}
			// The next edge is added only when bit 1 of the type nibble is set and at least one
			// branch was not drawn.
			if (bNext1 && !(out1 && out2)) {
				bloackMode[index + 1]++;
				strText = strText + "\n" + "Pr_" + index.ToString() + "->Pr_" + (index + 1).ToString() + "[label=next];";
			}
			return strText;
		}

		#region 以下PR函數不做處理一律輸出空的圖形
		/// <summary>
		/// Returns an empty fragment; the PR is not marked as drawn.
		/// </summary>
		public string GetGCodeBlockText(int index, int type, int value) {
			return "";
		}

		/// <summary>
		/// Returns an empty fragment; the PR is not marked as drawn.
		/// </summary>
		public string GetHelicalInterpolationBlockText(int index, int type, int value) {
			return "";
		}

		/// <summary>
		/// Returns an empty fragment; the PR is not marked as drawn.
		/// </summary>
		public string GetCircularInterpolationBlockText(int index, int type, int value) {
			return "";
		}
		
		#endregion
	}
}
