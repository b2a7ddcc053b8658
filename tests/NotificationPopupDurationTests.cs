/*
 * Parses each NotificationPopupDurationEnum description as a number of seconds and requires a
 * positive span; double.Parse uses the current culture and throws on non-numeric text.
 */
using System;
using UnifiedUI.Controls;
using UnifiedUI.Utils;
using Xunit;

namespace UnifiedUI.Tests
{
    public class NotificationPopupDurationTests
    {
        [Fact]
        public void EveryDurationDescriptionReadsAsSecondsLikeStartCloseTimer()
        {
            foreach (NotificationPopupDurationEnum duration in Enum.GetValues(typeof(NotificationPopupDurationEnum)))
            {
                var seconds = double.Parse(duration.GetDescription());
                Assert.True(TimeSpan.FromSeconds(seconds) > TimeSpan.Zero, duration.ToString());
            }
        }
    }
}
