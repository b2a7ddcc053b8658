/*
 * Checks the theme's XAML sources and compiled pages as XML. Resources that the controls look up
 * must exist, and their templates must name the parts the code finds. Two sizes in Style.xaml must
 * also agree with values defined elsewhere. Find resolves a resource by x:Key or, for an implicit
 * style, by its TargetType written as "{x:Type Name}". Templates follows Template setters and
 * BasedOn chains through Find, and Constant resolves a DynamicResource against the DarkYellow
 * constants file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace UnifiedUI.Tests
{
    public class StyleTests
    {
        /// <summary>
        /// The resources that the controls look up, and the template parts that their code finds
        /// by name. An implicit style's key is written "{x:Type Name}".
        /// </summary>
        [Theory]
        [InlineData("Style.xaml", "ModalStyle", "PART_Title", "PART_WindowClose")]
        [InlineData("Style.xaml", "{x:Type UUIMessageBox}", "PART_Title", "PART_WindowClose")]
        [InlineData("Style.xaml", "{x:Type NotificationPopup}", "PART_PopupClose", "PART_Hyperlink")]
        [InlineData("Style.xaml", "{x:Type Notification}", "PART_PopupClose", "PART_Hyperlink")]
        [InlineData("Style.xaml", "status.help.img")]
        [InlineData("Style.xaml", "status.danger.img")]
        [InlineData("Style.xaml", "status.warning.img")]
        [InlineData("Style.xaml", "status.info.img")]
        [InlineData("Style.xaml", "{x:Type Slider}")]
        [InlineData("Style.xaml", "{x:Type Label}")]
        [InlineData("Style.xaml", "EditableSliderStyle", "PART_Track", "valueTextbox")]
        [InlineData("Style.xaml", "FineSliderStyle", "PART_Track", "TopTick", "TopTickNumberingCanvas",
            "BottomTickNumberingCanvas", "PART_FloatingPanel", "PART_FloatingTextbox")]
        [InlineData("Style.xaml", "TransparentButtonStyle")]
        [InlineData("Style.xaml", "TransparentToggleButtonStyle")]
        [InlineData("Style.xaml", "TransparentRepeatButton")]
        [InlineData("Style.xaml", "TransparentSquareButtonStyle")]
        [InlineData("Style.xaml", "TransparentSquareToggleButtonStyle")]
        [InlineData("Style.xaml", "SquareButtonStyle")]
        [InlineData("Style.xaml", "LargeSquareButtonStyle")]
        [InlineData("Style.xaml", "LargeButtonStyle")]
        [InlineData("Style.xaml", "SquareToggleButtonStyle")]
        [InlineData("Style.xaml", "LargeSquareToggleButtonStyle")]
        [InlineData("Style.xaml", "LargeToggleButtonStyle")]
        [InlineData("Style.xaml", "{x:Type ToggleButton}")]
        [InlineData("Style.xaml", "PopUpButtonPopUpStyle")]
        [InlineData("Style.xaml", "PopOverButtonToolTipStyle")]
        [InlineData("Style.xaml", "FlowToggleButtonStyle")]
        [InlineData("Style.xaml", "FlowToggleButtonFirstStyle")]
        [InlineData("Style.xaml", "FlowToggleButtonLastStyle")]
        [InlineData("Style.xaml", "chevron.down")]
        [InlineData("Style.xaml", "chevron.up")]
        [InlineData("Style.xaml", "chevron.left")]
        [InlineData("Style.xaml", "chevron.right")]
        [InlineData("Style.xaml", "action.play")]
        [InlineData("Style.xaml", "action.browse")]
        [InlineData("Themes/Generic.xaml", "{x:Type ButtonWithOptions}", "MainButton", "PART_DropDown")]
        [InlineData("Style.xaml", "{x:Type TimeBox}", "PART_TextBox", "PART_IncreaseButton", "PART_DecreaseButton")]
        [InlineData("Themes/Generic.xaml", "{x:Type SpinBox}", "PART_TextBox", "PART_IncreaseButton", "PART_DecreaseButton")]
        [InlineData("Style.xaml", "{x:Type ActionTextBox}", "PART_Action")]
        [InlineData("Style.xaml", "{x:Type CardControl}", "PART_ContextMenuButton", "PART_ToolButtonsPanel")]
        [InlineData("Style.xaml", "DataGridStyle")]
        [InlineData("Style.xaml", "DataGridRowHeaderStyle")]
        [InlineData("Style.xaml", "DataGridRowStyle")]
        [InlineData("Style.xaml", "DataGridCellStyle")]
        [InlineData("Style.xaml", "DragIndicatorStyle")]
        [InlineData("Style.xaml", "DropLocationIndicatorStyle")]
        [InlineData("Style.xaml", "DataGridColumnHeaderStyle")]
        [InlineData("Style.xaml", "RowValidationErrorTemplate")]
        [InlineData("Style.xaml", "DataGridTextColumnEditElementStyle")]
        [InlineData("Style.xaml", "DataGridCheckBoxColumnElementStyle")]
        [InlineData("Style.xaml", "DataGridComboBoxColumnEditElementStyle")]
        public void ResourceIsDefinedAndItsTemplatesNameTheirParts(string file, string key, params string[] parts)
        {
            // Besides existing under src/, the file must be among the compiled pages; for example,
            // "Style.xaml" must be present as "style.baml".
            Assert.Contains(Library.BamlName(file), Library.CompiledPages());
            // Only top-level resources are searched, so a key defined inside another resource does
            // not count.
            var resources = Library.Xaml(file).Root.Elements().ToList();
            var resource = Find(resources, key);
            Assert.True(resource != null, key + " is not defined in " + file);

            var templates = Templates(resources, resource).ToList();
            // A resource with no expected parts, such as an image key, may have no template at
            // all; one with parts must yield at least one.
            Assert.True(parts.Length == 0 || templates.Count > 0, key + " has no template");
            foreach (var template in templates)
            {
                // A part may be named by x:Name or by plain Name. Every template the resource
                // yields, trigger templates included, must contain every part.
                var names = template.Descendants()
                    .Select(e => (string)e.Attribute(Library.X + "Name") ?? (string)e.Attribute("Name"));
                foreach (var part in parts)
                {
                    Assert.Contains(part, names);
                }
            }
        }

        /// <summary>
        /// NotificationPopup stacks its popups by its Height before it animates Height to
        /// notificationPopUpHeight, so the style's Height must be that height.
        /// </summary>
        [Fact]
        public void NotificationPopupStyleHasTheHeightItsCodeStacksBy()
        {
            var style = Find(Library.Xaml("Style.xaml").Root.Elements().ToList(), "{x:Type NotificationPopup}");
            // Single fails if the style has no Height setter or more than one.
            var height = Setters(style).Single(s => (string)s.Attribute("Property") == "Height");
            // Int32Constant reads the field's literal from metadata, and the setter's Value must
            // be a DynamicResource key whose constant parses to that same number. For example, a
            // field of 120 needs a constant whose text is "120".
            Assert.Equal(Library.Int32Constant("UnifiedUI.Controls.NotificationPopup", "notificationPopUpHeight"),
                Constant((string)height.Attribute("Value")));
        }

        /// <summary>
        /// RangeSlider's range bar lies over its two vertical UUISliders, which take the implicit
        /// Slider style: their thumbs can be dragged only where they are wider than the bar.
        /// </summary>
        [Fact]
        public void VerticalSliderThumbIsWiderThanRangeSlidersRangeBar()
        {
            // ProgressBorder's Width is a plain number in RangeSlider.xaml, parsed with the
            // invariant culture.
            var rangeBar = Library.Xaml("Controls/RangeSlider.xaml").Descendants(Library.Wpf + "Thumb")
                .Single(t => (string)t.Attribute(Library.X + "Name") == "ProgressBorder");
            var template = Find(Library.Xaml("Style.xaml").Root.Elements().ToList(), "SliderTemplate");
            // The thumb width comes from the SliderTemplate trigger for a vertical Orientation,
            // through its Width setter on the part named Thumb.
            var vertical = template.Descendants(Library.Wpf + "Trigger")
                .Single(t => (string)t.Attribute("Property") == "Orientation" && (string)t.Attribute("Value") == "Vertical");
            var width = Setters(vertical)
                .Single(s => (string)s.Attribute("TargetName") == "Thumb" && (string)s.Attribute("Property") == "Width");
            // The comparison is strict, so equal widths fail.
            Assert.True(Constant((string)width.Attribute("Value")) > double.Parse((string)rangeBar.Attribute("Width"), CultureInfo.InvariantCulture));
        }

        private static IEnumerable<XElement> Setters(XElement parent) => parent.Elements(Library.Wpf + "Setter");

        /// <summary>
        /// "{DynamicResource Key}" gives the value of Key in the DarkYellow constants.
        /// </summary>
        private static double Constant(string reference)
        {
            // Works only on the form "{DynamicResource Key}", which gives "Key". Single throws
            // when the constants file lacks the key or defines it more than once.
            var key = reference.Replace("{DynamicResource ", "").TrimEnd('}');
            var constant = Library.Xaml("Theme/DarkYellowConstants.xaml").Root.Elements().Single(e => Library.Key(e) == key);
            // The element text is parsed with the invariant culture, so "12.5" reads as 12.5
            // whatever the machine's locale.
            return double.Parse(constant.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A keyed resource matches only by its key, and an unkeyed one matches by its TargetType
        /// normalised through TypeKey. The first match wins, and null comes back when none matches.
        /// </summary>
        private static XElement Find(List<XElement> resources, string key)
            => resources.FirstOrDefault(r => Library.Key(r) == key
                || (Library.Key(r) == null && TypeKey((string)r.Attribute("TargetType")) == key));

        /// <summary>
        /// "{x:Type controls:TimeBox}" and "controls:TimeBox" both give "{x:Type TimeBox}".
        /// </summary>
        private static string TypeKey(string targetType)
        {
            if (targetType == null)
            {
                return null;
            }
            // The namespace prefix is cut at the first colon. A name with no prefix gets IndexOf's
            // -1 + 1 = 0, so "TimeBox" also gives "{x:Type TimeBox}".
            var name = targetType.Replace("{x:Type ", "").TrimEnd('}');
            return "{x:Type " + name.Substring(name.IndexOf(':') + 1) + "}";
        }

        private static string StaticKey(string reference)
        {
            const string prefix = "{StaticResource ";
            // Strips "{StaticResource " and the final brace, so "{StaticResource
            // LargeButtonStyle}" gives "LargeButtonStyle". A type key inside is normalised the
            // same way Find expects.
            var key = reference.Substring(prefix.Length, reference.Length - prefix.Length - 1);
            return key.StartsWith("{x:Type ") ? TypeKey(key) : key;
        }

        /// <summary>
        /// A ControlTemplate is its own template. A style's templates are those that its Template
        /// setters give, its triggers' included, inline or by {StaticResource}; a style with none
        /// has the templates of the style it is based on.
        /// </summary>
        private static IEnumerable<XElement> Templates(List<XElement> resources, XElement resource)
        {
            if (resource.Name == Library.Wpf + "ControlTemplate")
            {
                return new[] { resource };
            }
            if (resource.Name != Library.Wpf + "Style")
            {
                return Enumerable.Empty<XElement>();
            }
            // Descendants also reaches setters inside triggers. Setters with a TargetName set a
            // named element's template rather than the style's own, so they are left out.
            var setters = resource.Descendants(Library.Wpf + "Setter")
                .Where(s => (string)s.Attribute("Property") == "Template" && s.Attribute("TargetName") == null)
                .ToList();
            if (setters.Count == 0)
            {
                var basedOn = (string)resource.Attribute("BasedOn");
                // A style with no Template setter of its own takes the base style's templates,
                // following the BasedOn chain as far as it goes.
                return basedOn == null ? Enumerable.Empty<XElement>() : Templates(resources, Find(resources, StaticKey(basedOn)));
            }
            // A setter with a Value attribute refers to a resource, which is resolved and followed
            // again; otherwise only its first inline ControlTemplate counts.
            return setters.SelectMany(s => s.Attribute("Value") is XAttribute value
                ? Templates(resources, Find(resources, StaticKey(value.Value)))
                : s.Descendants(Library.Wpf + "ControlTemplate").Take(1));
        }
    }
}
