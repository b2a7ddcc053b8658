/*
 * A Slider with the default Slider style that also changes its value with the mouse wheel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UnifiedUI.Controls
{
	public class UUISlider : Slider
	{
		private uint defaultDelta = 120;

		public UUISlider()
		{
			Style = (Style)FindResource(typeof(Slider));
			Initialized += UnifiedUISlider_Initialized;
		}
		private void UnifiedUISlider_Initialized(object sender, EventArgs e)
		{
			MouseWheel += UnifiedUISlider_MouseWheel;
		}
		private void UnifiedUISlider_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Integer division, so a delta of 120 moves Value by 1 and 240 by 2, while any delta
			// under 120 moves nothing; IsDirectionReversed flips the sign.
			Value += IsDirectionReversed ? (-e.Delta / defaultDelta) : (e.Delta / defaultDelta);
		}
	}
}
