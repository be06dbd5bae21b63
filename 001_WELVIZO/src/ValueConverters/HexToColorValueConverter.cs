using System.Drawing;
using System.Globalization;
using MvvmCross.Plugin.Color;

namespace WELVIZO.ValueConverters
{
    /// <summary>
    /// A colour written as "#RRGGBB" (a tag's colour); anything else is gray.
    /// </summary>
    public class HexToColorValueConverter : MvxColorValueConverter<string>
    {
        protected override Color Convert(string value, object parameter, CultureInfo culture)
        {
            var hex = value?.TrimStart('#');
            return hex != null && hex.Length == 6 && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb)
                ? Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF)
                : Color.Gray;
        }
    }
}
