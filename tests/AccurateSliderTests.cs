/*
 * Checks AccurateSlider.xaml as plain XML, without creating a WPF object. Each listed property of
 * the inner RangeSlider and FineSlider must be an ancestor binding to an AccurateSlider property
 * with the expected name and mode. The fine slider's orientation, column and change handler must
 * also match the layout. Names come from the assembly metadata through Library.DeclaredMembers, so
 * renaming a property or handler makes a case fail.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace UnifiedUI.Tests
{
    /// <summary>
    /// AccurateSlider.xaml joins the control's properties to its RangeSlider and FineSlider.
    /// </summary>
    public class AccurateSliderTests
    {
        /// <summary>
        /// Matches only the exact text "{Binding Name[, Mode=M], RelativeSource={RelativeSource
        /// AncestorType={x:Type local:AccurateSlider}}}". Group 1 is the source property and group
        /// 2 the mode, or empty. Any other option, spacing or order makes the match fail.
        /// </summary>
        private static readonly Regex ancestorBinding = new Regex(
            @"^\{Binding (\w+)(?:, Mode=(\w+))?, RelativeSource=\{RelativeSource AncestorType=\{x:Type local:AccurateSlider\}\}\}$");

        /// <summary>
        /// Holds both property and method names, so it serves for the bound properties and for the
        /// ValueChanged handler alike.
        /// </summary>
        private static readonly ISet<string> members = Library.DeclaredMembers("UnifiedUI.Controls.AccurateSlider");

        private static XElement Grid => Library.Xaml("Controls/AccurateSlider.xaml").Root.Element(Library.Wpf + "Grid");

        /// <summary>
        /// Single throws when no direct child of the Grid, or more than one, has this x:Name.
        /// </summary>
        private static XElement Slider(string name)
            => Grid.Elements().Single(e => (string)e.Attribute(Library.X + "Name") == name);

        [Theory]
        [InlineData("RangeSlider", "Minimum", "Minimum", null)]
        [InlineData("RangeSlider", "Maximum", "Maximum", null)]
        [InlineData("RangeSlider", "MinRange", "MinRange", null)]
        [InlineData("RangeSlider", "MaxRange", "MaxRange", null)]
        [InlineData("RangeSlider", "RangeTickBarFrequency", "RangeTickBarFrequency", null)]
        [InlineData("RangeSlider", "TickBarNumberingOffsetReverted", "RangeTickBarNumberingOffsetReverted", null)]
        [InlineData("RangeSlider", "TopNumberedTickVisibility", "TopNumberedRangeSliderTickVisibility", null)]
        [InlineData("RangeSlider", "LowerValue", "LowerValue", "OneWayToSource")]
        [InlineData("RangeSlider", "UpperValue", "UpperValue", "OneWayToSource")]
        [InlineData("FineSlider", "StringFormat", "StringFormat", null)]
        [InlineData("FineSlider", "IsTextOverwritten", "IsTextOverwritten", null)]
        [InlineData("FineSlider", "IsSnapToTickEnabled", "FineSliderSnapToTickEnabled", null)]
        [InlineData("FineSlider", "TickBarOffsetReverted", "FineTickBarOffsetReverted", null)]
        [InlineData("FineSlider", "UpTickBarFrequency", "FineUpTickBarFrequency", null)]
        [InlineData("FineSlider", "DownTickBarFrequency", "FineDownTickBarFrequency", null)]
        [InlineData("FineSlider", "TopNumberedTickVisibility", "TopNumberedFineSliderTickVisibility", null)]
        [InlineData("FineSlider", "BottomNumberedTickVisibility", "BottomNumberedFineSliderTickVisibility", null)]
        public void SliderPropertyIsBoundToTheAccurateSliderProperty(string slider, string property, string source, string mode)
        {
            // A missing attribute becomes "", which fails the match instead of throwing.
            var match = ancestorBinding.Match((string)Slider(slider).Attribute(property) ?? "");
            Assert.True(match.Success, slider + "." + property + " is not bound to the AccurateSlider");
            Assert.Equal(source, match.Groups[1].Value);
            // A null mode in the data means no Mode clause, so group 2 must be empty; LowerValue
            // and UpperValue must read Mode=OneWayToSource.
            Assert.Equal(mode ?? "", match.Groups[2].Value);
            // A binding to a property that does not exist fails silently at run time.
            Assert.Contains(source, members);
        }

        [Fact]
        public void FineSliderIsVerticalAfterTheInnerMarginColumnAndReportsItsValue()
        {
            var fine = Slider("FineSlider");
            Assert.Equal("Vertical", (string)fine.Attribute("Orientation"));
            var handler = (string)fine.Attribute("ValueChanged");
            Assert.Equal("FineSlider_ValueChanged", handler);
            Assert.Contains(handler, members);

            // Column 1 is the gap between the sliders: its Width must be bound to InnerMargin,
            // with RangeSlider in column 0 and FineSlider in column 2.
            var columns = Grid.Element(Library.Wpf + "Grid.ColumnDefinitions").Elements().ToList();
            var margin = ancestorBinding.Match((string)columns[1].Attribute("Width"));
            Assert.Equal("InnerMargin", margin.Groups[1].Value);
            Assert.Equal("0", (string)Slider("RangeSlider").Attribute("Grid.Column"));
            Assert.Equal("2", (string)fine.Attribute("Grid.Column"));
        }
    }
}
