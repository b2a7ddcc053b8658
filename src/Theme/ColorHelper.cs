/*
 * Maps a letter to a fixed, muted, opaque brush by spacing hues around the color wheel and
 * converting HSV to 8-bit RGB, and picks light or dark gray text for a solid background.
 * GetLetterColor feeds a hue with saturation 0.5 and value 0.7 into HsvToRgb, which bounds each
 * channel through Clamp. GetReadableForeground compares PerceivedBrightness with 130.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;

namespace UnifiedUI.Theme
{
    public static class ColorHelper
    {
        /// <summary>
        /// Hue is in degrees, and S and V are nominally 0..1; the sector index picks which channel
        /// equals V, and f moves the other two between pv, qv and tv.
        /// </summary>
        private static void HsvToRgb(double h, double S, double V, out int r, out int g, out int b)
        {
            // Wrapping into [0, 360) keeps the sector index in 0..5 for any input, including the
            // negative hue an unknown letter produces.
            double H = h;
            while (H < 0) { H += 360; };
            while (H >= 360) { H -= 360; };
            double R, G, B;
            if (V <= 0)
            { R = G = B = 0; }
            else if (S <= 0)
            {
                R = G = B = V;
            }
            else
            {
                // Example: H = 83.08, S = 0.5, V = 0.7 gives hf ≈ 1.385, i = 1, f ≈ 0.385, pv =
                // 0.35, qv ≈ 0.565, tv ≈ 0.485, so case 1 yields R ≈ 0.565, G = 0.7, B = 0.35.
                double hf = H / 60.0;
                int i = (int)Math.Floor(hf);
                double f = hf - i;
                double pv = V * (1 - S);
                double qv = V * (1 - S * f);
                double tv = V * (1 - S * (1 - f));
                switch (i)
                {

                    // Red is the dominant color

                    case 0:
                        R = V;
                        G = tv;
                        B = pv;
                        break;

                    // Green is the dominant color

                    case 1:
                        R = qv;
                        G = V;
                        B = pv;
                        break;
                    case 2:
                        R = pv;
                        G = V;
                        B = tv;
                        break;

                    // Blue is the dominant color

                    case 3:
                        R = pv;
                        G = qv;
                        B = V;
                        break;
                    case 4:
                        R = tv;
                        G = pv;
                        B = V;
                        break;

                    // Red is the dominant color

                    case 5:
                        R = V;
                        G = pv;
                        B = qv;
                        break;

                    // Just in case we overshoot on our math by a little, we put these here. Since its a switch it won't slow us down at all to put these here.

                    case 6:
                        R = V;
                        G = tv;
                        B = pv;
                        break;
                    case -1:
                        R = V;
                        G = pv;
                        B = qv;
                        break;

                    // The color is not defined.

                    default:
                        R = G = B = V; // Just pretend its black/white
                        break;
                }
            }
            // Scaling truncates, so 0.7 gives 178 and the example above ends as 144, 178, 89;
            // Clamp bounds results from out-of-range S or V to 0..255.
            r = Clamp((int)(R * 255.0));
            g = Clamp((int)(G * 255.0));
            b = Clamp((int)(B * 255.0));
        }
        private static int Clamp(int i)
        {
            if (i < 0) return 0;
            if (i > 255) return 255;
            return i;
        }
        public static SolidColorBrush GetLetterColor(char letter)
        {
            // 1080/26 ≈ 41.54 degrees per letter, so the 26 letters wrap the wheel three times;
            // 'c' at index 2 lands on 83.08.
            var colorOffset = 30 + (300 / 26d);
            List<char> alphabet = new List<char>() { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y', 'z' };
            var desaturatePerc = 0.5;
            var brightnessPerc = 0.7;

            // Lowercasing gives 'C' and 'c' one color; a character not in the list gets index -1
            // and hue -41.54, which wraps to 318.46, the same hue as 'z'.
            var key = letter.ToString().ToLowerInvariant().ToCharArray().First();
            int r, g, b;
            HsvToRgb(alphabet.IndexOf(key) * colorOffset, desaturatePerc, brightnessPerc, out r, out g, out b);
            // The three-argument FromArgb sets alpha to 255, so the returned brush is opaque.
            var color = System.Drawing.Color.FromArgb(r, g, b);
            return new SolidColorBrush(
               new Color
               {
                   R = color.R,
                   G = color.G,
                   B = color.B,
                   A = color.A
               });
        }

        public static SolidColorBrush GetReadableForeground(Brush brush)
        {
            // A brush that is not a SolidColorBrush throws InvalidCastException here; afterwards
            // only its RGB is read, so its alpha plays no part.
            var firstBrush = (SolidColorBrush)brush;
            var black = System.Drawing.Color.FromArgb(49, 49, 49);
            var white = System.Drawing.Color.FromArgb(226, 226, 226);

            var readableColor = new Color { R = white.R, G = white.G, B = white.B, A = white.A };
            var reverseReadableColor = new Color { R = black.R, G = black.G, B = black.B, A = black.A };

            var perceptiveValue = PerceivedBrightness(System.Drawing.Color.FromArgb(firstBrush.Color.R, firstBrush.Color.G, firstBrush.Color.B));

            // Pure blue scores 86 and gets the light gray; pure yellow scores 240 and gets the
            // dark gray.
            return perceptiveValue <= 130 ? new SolidColorBrush(readableColor) : new SolidColorBrush(reverseReadableColor);
        }

        // http://www.w3.org/TR/AERT#color-contrast
        private static int PerceivedBrightness(System.Drawing.Color color)
        {
            // The weights sum to 1, so white scores 255 and black 0.
            return (int)Math.Sqrt((color.R * color.R * .299) + (color.G * color.G *.587) + (color.B * color.B * .114));
        }
    }
}
