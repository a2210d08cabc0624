/*
 * Binds a 12-step or 16-step pattern length to two toggle buttons. Each button's parameter string
 * holds its own length, and the button is checked when the bound length equals it.
 */
using System;
using System.Windows.Data;

namespace MyDrummer.ViewModel
{
    public class PaternLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int patternLength = (int)value;
            int toggleButton = int.Parse((string)parameter);
            return toggleButton == patternLength;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool toggleState = (bool)value;
            int toggleButton = int.Parse((string)parameter);

            // Checking the 16 button gives 16 and unchecking it gives 12. Every other button maps
            // the other way round, so unchecking a button selects the other length.
            if (toggleButton == 16)
                return (toggleState) ? 16 : 12;
            else
                return (toggleState) ? 12 : 16;
        }

    }
}
