/*
 * Gathers sixty-nine brush names as public static text fields in seven groups: background,
 * foreground, main, basic, series, status and priority. Each value is exactly its field's own
 * name. The fields are neither const nor readonly, so any code can reassign one at run time and
 * every later reader sees the new text.
 */
using System.Runtime.CompilerServices;

namespace UnifiedUI.Theme.Palettes
{
    /// <summary>
    /// Sealed rather than static, so an instance can be created, though it has no instance members
    /// and carries nothing of its own.
    /// </summary>
    public sealed class UnifiedUIBrushes
    {
		/// <summary>
		/// Background names run in declaration order from SubLevel3 up through the base to
		/// UpLevel2, six in all.
		/// </summary>
		public static string BackgroundSubLevel3Brush = "BackgroundSubLevel3Brush";
		public static string BackgroundSubLevel2Brush = "BackgroundSubLevel2Brush";
		public static string BackgroundSubLevel1Brush = "BackgroundSubLevel1Brush";
		public static string BackgroundBrush = "BackgroundBrush";
		public static string BackgroundUpLevel1Brush = "BackgroundUpLevel1Brush";
		public static string BackgroundUpLevel2Brush = "BackgroundUpLevel2Brush";

		// Foreground

		public static string ForegroundBrush = "ForegroundBrush";
		/// <summary>
		/// Beside the base and UpLevel1 entries, this group has Disabled and MouseOver names where
		/// UnifiedUIColors has SubLevel2 and SubLevel1, so the two foreground sets do not pair one
		/// to one.
		/// </summary>
		public static string ForegroundDisabledBrush = "ForegroundDisabledBrush";
		public static string ForegroundMouseOverBrush = "ForegroundMouseOverBrush";
		public static string ForegroundUpLevel1Brush = "ForegroundUpLevel1Brush";
		/// <summary>
		/// Shadow has no level variants and is listed with the foreground names.
		/// </summary>
		public static string ShadowBrush = "ShadowBrush";

		// Main

		public static string MainSubLevel1Brush = "MainSubLevel1Brush";
		/// <summary>
		/// The main group is three levels, SubLevel1, base and UpLevel1, plus a Transparent name
		/// with no levels.
		/// </summary>
		public static string MainBrush = "MainBrush";
		public static string MainUpLevel1Brush = "MainUpLevel1Brush";
		public static string TransparentBrush = "TransparentBrush";

		// Basic

		public static string BasicRedBrush = "BasicRedBrush";
		/// <summary>
		/// Basic names, eight in all, have one level each.
		/// </summary>
		public static string BasicOrangeBrush = "BasicOrangeBrush";
		public static string BasicYellowBrush = "BasicYellowBrush";
		public static string BasicGreenBrush = "BasicGreenBrush";
		public static string BasicBlueBrush = "BasicBlueBrush";
		public static string BasicPurpleBrush = "BasicPurpleBrush";
		public static string BasicBlackBrush = "BasicBlackBrush";
		public static string BasicWhiteBrush = "BasicWhiteBrush";

		// Series

		public static string Serie01SubLevel1Brush = "Serie01SubLevel1Brush";
		/// <summary>
		/// Each of the eleven series has exactly two names, SubLevel1 and base, with no UpLevel1
		/// entry; series numbers are zero-padded to two digits.
		/// </summary>
		public static string Serie01Brush = "Serie01Brush";
		// 2
		public static string Serie02SubLevel1Brush = "Serie02SubLevel1Brush";
		public static string Serie02Brush = "Serie02Brush";
		//3
		public static string Serie03SubLevel1Brush = "Serie03SubLevel1Brush";
		public static string Serie03Brush = "Serie03Brush";
		//4
		public static string Serie04SubLevel1Brush = "Serie04SubLevel1Brush";
		public static string Serie04Brush = "Serie04Brush";
		//5
		public static string Serie05SubLevel1Brush = "Serie05SubLevel1Brush";
		public static string Serie05Brush = "Serie05Brush";
		//6
		public static string Serie06SubLevel1Brush = "Serie06SubLevel1Brush";
		public static string Serie06Brush = "Serie06Brush";
		//7
		public static string Serie07SubLevel1Brush = "Serie07SubLevel1Brush";
		public static string Serie07Brush = "Serie07Brush";
		//8
		public static string Serie08SubLevel1Brush = "Serie08SubLevel1Brush";
		public static string Serie08Brush = "Serie08Brush";
		//9
		public static string Serie09SubLevel1Brush = "Serie09SubLevel1Brush";
		public static string Serie09Brush = "Serie09Brush";
		//10
		public static string Serie10SubLevel1Brush = "Serie10SubLevel1Brush";
		/// <summary>
		/// When adding entries, keep the value equal to the field name, as every entry here does,
		/// so the text and the identifier never diverge.
		/// </summary>
		public static string Serie10Brush = "Serie10Brush";
		//11
		public static string Serie11SubLevel1Brush = "Serie11SubLevel1Brush";
		public static string Serie11Brush = "Serie11Brush";

		// Status

		public static string StatusConfigSubLevel1Brush = "StatusConfigSubLevel1Brush";
		/// <summary>
		/// The five status groups, Config, Success, Info, Warning and Danger, each keep three
		/// levels: SubLevel1, base and UpLevel1.
		/// </summary>
		public static string StatusConfigBrush = "StatusConfigBrush";
		public static string StatusConfigUpLevel1Brush = "StatusConfigUpLevel1Brush";

		public static string StatusSuccessSubLevel1Brush = "StatusSuccessSubLevel1Brush";
		public static string StatusSuccessBrush = "StatusSuccessBrush";
		public static string StatusSuccessUpLevel1Brush = "StatusSuccessUpLevel1Brush";

		public static string StatusInfoSubLevel1Brush = "StatusInfoSubLevel1Brush";
		public static string StatusInfoBrush = "StatusInfoBrush";
		public static string StatusInfoUpLevel1Brush = "StatusInfoUpLevel1Brush";

		public static string StatusWarningSubLevel1Brush = "StatusWarningSubLevel1Brush";
		public static string StatusWarningBrush = "StatusWarningBrush";
		public static string StatusWarningUpLevel1Brush = "StatusWarningUpLevel1Brush";

		public static string StatusDangerSubLevel1Brush = "StatusDangerSubLevel1Brush";
		public static string StatusDangerBrush = "StatusDangerBrush";
		public static string StatusDangerUpLevel1Brush = "StatusDangerUpLevel1Brush";

		// Priority

		public static string PriorityPrimarySubLevel1Brush = "PriorityPrimarySubLevel1Brush";
		/// <summary>
		/// Primary, Secondary and Tertiary follow the same three-level pattern as the status
		/// groups.
		/// </summary>
		public static string PriorityPrimaryBrush = "PriorityPrimaryBrush";
		public static string PriorityPrimaryUpLevel1Brush = "PriorityPrimaryUpLevel1Brush";

		public static string PrioritySecondarySubLevel1Brush = "PrioritySecondarySubLevel1Brush";
		public static string PrioritySecondaryBrush = "PrioritySecondaryBrush";
		public static string PrioritySecondaryUpLevel1Brush = "PrioritySecondaryUpLevel1Brush";


		public static string PriorityTertiarySubLevel1Brush = "PriorityTertiarySubLevel1Brush";
		public static string PriorityTertiaryBrush = "PriorityTertiaryBrush";
		public static string PriorityTertiaryUpLevel1Brush = "PriorityTertiaryUpLevel1Brush";
	}
}
