/*
 * Gathers sixty-nine color names as public static text fields, grouped like UnifiedUIBrushes into
 * background, foreground, main, basic, series, status and priority sets. Each value is exactly its
 * field's own name, and the fields are neither const nor readonly, so a reassignment at run time
 * is seen by every later reader. Apart from the foreground group, swapping the Color suffix for
 * Brush turns each name here into one declared in UnifiedUIBrushes.
 */
using System.Runtime.CompilerServices;

namespace UnifiedUI.Theme.Palettes
{
    /// <summary>
    /// Sealed but not static; creating an instance is possible yet yields no instance state.
    /// </summary>
    public sealed class UnifiedUIColors
    {
		// Background

		public static string BackgroundSubLevel3Color = "BackgroundSubLevel3Color";
		/// <summary>
		/// Background levels step from SubLevel3 to UpLevel2 in declaration order, matching the
		/// brush set name for name.
		/// </summary>
		public static string BackgroundSubLevel2Color = "BackgroundSubLevel2Color";
		public static string BackgroundSubLevel1Color = "BackgroundSubLevel1Color";
		public static string BackgroundColor = "BackgroundColor";
		public static string BackgroundUpLevel1Color = "BackgroundUpLevel1Color";
		public static string BackgroundUpLevel2Color = "BackgroundUpLevel2Color";

		// Foreground

		public static string ForegroundSubLevel2Color = "ForegroundSubLevel2Color";
		/// <summary>
		/// Foreground here has two sub-levels below the base and no Disabled or MouseOver names, so
		/// only the base, UpLevel1 and Shadow have brush counterparts.
		/// </summary>
		public static string ForegroundSubLevel1Color = "ForegroundSubLevel1Color";
		public static string ForegroundColor = "ForegroundColor";
		public static string ForegroundUpLevel1Color = "ForegroundUpLevel1Color";
		public static string ShadowColor = "ShadowColor";

		// Main

		public static string MainSubLevel1Color = "MainSubLevel1Color";
		/// <summary>
		/// Main keeps SubLevel1, base and UpLevel1; Transparent stands alone without levels.
		/// </summary>
		public static string MainColor = "MainColor";
		public static string MainUpLevel1Color = "MainUpLevel1Color";
		public static string TransparentColor = "TransparentColor";

		// Basic

		public static string BasicRedColor = "BasicRedColor";
		/// <summary>
		/// Basic colors come as eight single-level names, from red to white in declaration order.
		/// </summary>
		public static string BasicOrangeColor = "BasicOrangeColor";
		public static string BasicYellowColor = "BasicYellowColor";
		public static string BasicGreenColor = "BasicGreenColor";
		public static string BasicBlueColor = "BasicBlueColor";
		public static string BasicPurpleColor = "BasicPurpleColor";
		public static string BasicBlackColor = "BasicBlackColor";
		public static string BasicWhiteColor = "BasicWhiteColor";

		// Series

		public static string Serie01SubLevel1Color = "Serie01SubLevel1Color";
		/// <summary>
		/// Series 01 to 11 each hold a SubLevel1 and a base name, twenty-two in all, with no
		/// UpLevel1.
		/// </summary>
		public static string Serie01Color = "Serie01Color";
		// 2
		public static string Serie02SubLevel1Color = "Serie02SubLevel1Color";
		public static string Serie02Color = "Serie02Color";
		//3
		public static string Serie03SubLevel1Color = "Serie03SubLevel1Color";
		public static string Serie03Color = "Serie03Color";
		//4
		public static string Serie04SubLevel1Color = "Serie04SubLevel1Color";
		public static string Serie04Color = "Serie04Color";
		//5
		public static string Serie05SubLevel1Color = "Serie05SubLevel1Color";
		public static string Serie05Color = "Serie05Color";
		//6
		public static string Serie06SubLevel1Color = "Serie06SubLevel1Color";
		public static string Serie06Color = "Serie06Color";
		//7
		public static string Serie07SubLevel1Color = "Serie07SubLevel1Color";
		public static string Serie07Color = "Serie07Color";
		//8
		public static string Serie08SubLevel1Color = "Serie08SubLevel1Color";
		public static string Serie08Color = "Serie08Color";
		//9
		public static string Serie09SubLevel1Color = "Serie09SubLevel1Color";
		public static string Serie09Color = "Serie09Color";
		//10
		public static string Serie10SubLevel1Color = "Serie10SubLevel1Color";
		/// <summary>
		/// Every entry keeps its value equal to its field name; adding a series here without its
		/// brush counterpart breaks the one-to-one suffix pairing.
		/// </summary>
		public static string Serie10Color = "Serie10Color";
		//11
		public static string Serie11SubLevel1Color = "Serie11SubLevel1Color";
		public static string Serie11Color = "Serie11Color";

		// Status

		public static string StatusConfigSubLevel1Color = "StatusConfigSubLevel1Color";
		/// <summary>
		/// Config, Success, Info, Warning and Danger each hold three levels, SubLevel1, base and
		/// UpLevel1, for fifteen names.
		/// </summary>
		public static string StatusConfigColor = "StatusConfigColor";
		public static string StatusConfigUpLevel1Color = "StatusConfigUpLevel1Color";

		public static string StatusSuccessSubLevel1Color = "StatusSuccessSubLevel1Color";
		public static string StatusSuccessColor = "StatusSuccessColor";
		public static string StatusSuccessUpLevel1Color = "StatusSuccessUpLevel1Color";

		public static string StatusInfoSubLevel1Color = "StatusInfoSubLevel1Color";
		public static string StatusInfoColor = "StatusInfoColor";
		public static string StatusInfoUpLevel1Color = "StatusInfoUpLevel1Color";

		public static string StatusWarningSubLevel1Color = "StatusWarningSubLevel1Color";
		public static string StatusWarningColor = "StatusWarningColor";
		public static string StatusWarningUpLevel1Color = "StatusWarningUpLevel1Color";

		public static string StatusDangerSubLevel1Color = "StatusDangerSubLevel1Color";
		public static string StatusDangerColor = "StatusDangerColor";
		public static string StatusDangerUpLevel1Color = "StatusDangerUpLevel1Color";

		// Priority

		public static string PriorityPrimarySubLevel1Color = "PriorityPrimarySubLevel1Color";
		/// <summary>
		/// The three priority groups repeat that three-level shape, ending the set with nine
		/// priority names.
		/// </summary>
		public static string PriorityPrimaryColor = "PriorityPrimaryColor";
		public static string PriorityPrimaryUpLevel1Color = "PriorityPrimaryUpLevel1Color";

		public static string PrioritySecondarySubLevel1Color = "PrioritySecondarySubLevel1Color";
		public static string PrioritySecondaryColor = "PrioritySecondaryColor";
		public static string PrioritySecondaryUpLevel1Color = "PrioritySecondaryUpLevel1Color";


		public static string PriorityTertiarySubLevel1Color = "PriorityTertiarySubLevel1Color";
		public static string PriorityTertiaryColor = "PriorityTertiaryColor";
		public static string PriorityTertiaryUpLevel1Color = "PriorityTertiaryUpLevel1Color";
	}
}
