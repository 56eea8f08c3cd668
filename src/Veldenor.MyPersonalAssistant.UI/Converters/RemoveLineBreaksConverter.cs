/*
 * Binding converter that flattens text to one line by turning every line break into a space;
 * converting back is not supported and throws.
 */
using System;
using System.Windows.Data;

namespace Veldenor.MyPersonalAssistant.UI.Converters
{
    public class RemoveLineBreaksConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = value as string;

            if (str != null)
            {
                // Replacing the platform newline sequence first turns a CR LF pair into one space,
                // not two. The character passes then catch lone CR or LF characters.
                str = str.Replace(Environment.NewLine, " ");
                str = str.Replace('\r', ' ');
                str = str.Replace('\n', ' ');

                return str;
            }

            // Any non-string value, null included, converts to null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
