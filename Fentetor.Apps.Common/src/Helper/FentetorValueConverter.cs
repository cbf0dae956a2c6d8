using System;
using System.Globalization;
using NodaTime;
using Xamarin.Forms;

namespace Fentetor.Apps.Common.Helper
{
    /// <summary>
    /// Dieser ValueConverter übermittelt die Datentypen aus dem PCL-Code automatisch an
    /// den View. Er ist nicht für ConverterParameter gedacht, sondern verwendet die passende
    /// Converter für die entsprechenden Datentypen.
    /// Kann leicht erweitert werden, indem weitere Datentypen unterstützt werden.
    /// Bei der Konvertierung von DateTime sollte man das Format immer im XAML angeben, da
    /// sonst abhängig von den Regionseinstellungen auch Kalenderwoche angezeigt
    /// werden kann. Z.B. Text="{Binding Startdatum, StringFormat='{0:dd.MM. HH:mm}'}"
    /// </summary>
    public class FentetorValueConverter : IValueConverter
    {
        /// <summary>
        /// Any value/target pair not listed here returns null instead of throwing.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case bool boolean:
                {
                    if (targetType == typeof(bool)) return boolean;
                    break;
                }
                case int i:
                {
                    // Uses the current thread culture instead of the binding culture, unlike the
                    // decimal, double and float cases below.
                    if (targetType == typeof(string)) return i.ToString();
                    break;
                }
                case decimal d:
                {
                    if (targetType == typeof(string)) return d.ToString(culture);
                    break;
                }
                case double d:
                {
                    if (targetType == typeof(string)) return d.ToString(culture);
                    break;
                }
                case float f:
                {
                    if (targetType == typeof(string)) return f.ToString(culture);
                    break;
                }
                case string s:
                {
                    if (targetType == typeof(string) || 
                        targetType == typeof(object)) return s;
                    break;
                }
                case LocalDate date:
                {
                    // The result has no time part and DateTimeKind.Unspecified.
                    if (targetType == typeof(DateTime)) return new DateTime(date.Year, date.Month, date.Day);
                    // Falls ein Format angegeben ist, wird das Objekt kopiert und das Format bestimmt
                    // Beispiel: Text="{Binding Anreisedatum, StringFormat='{0:dd. MMMM}'}"
                    if (targetType == typeof(string)) return date.ToString("dd.MM.", null);
                    break;
                }
                case LocalTime time:
                {
                    // LocalTime is always under 24 hours, so the days part is 0.
                    if (targetType == typeof(TimeSpan)) return new TimeSpan(0, time.Hour, time.Minute, time.Second, time.Millisecond);
                    // Falls ein Format angegeben ist, wird das Objekt kopiert und das Format bestimmt
                    // Beispiel: Text="{Binding Anreisedatum, StringFormat='{0:dd. MMMM}'}"
                    if (targetType == typeof(string)) return time.ToString("t", null);
                    break;
                }
                case Duration duration:
                {
                    if (targetType == typeof(TimeSpan)) return duration.ToTimeSpan();
                    // Falls ein Format angegeben ist, wird das Objekt kopiert und das Format bestimmt
                    // Beispiel: Text="{Binding Anreisedatum, StringFormat='{0:dd. MMMM}'}"
                    if (targetType == typeof(string)) return duration.ToString("HH:mm 'h'", null);
                    break;
                }
                case Period period:
                {
                    // ToDuration throws for periods that contain months or years, because their
                    // length is not fixed.
                    if (targetType == typeof(TimeSpan)) return period.ToDuration().ToTimeSpan();
                    // Falls ein Format angegeben ist, wird das Objekt kopiert und das Format bestimmt
                    // Beispiel: Text="{Binding Anreisedatum, StringFormat='{0:dd. MMMM}'}"
                    if (targetType == typeof(string)) return period.ToDuration().ToString("HH:mm 'h'", null);
                    break;
                }
                case DateTime time:
                {
                    if (targetType == typeof(DateTime)) return time;
                    // Falls ein Format angegeben ist, wird das Objekt kopiert und das Format bestimmt
                    // Beispiel: Text="{Binding Anreisedatum, StringFormat='{0:dd. MMMM}'}"
                    if (targetType == typeof(string)) return time.ToString("g", null);
                    break;
                }
                case null:
                {
                    return null;
                }
            }
            return null;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case string str:
                {
                    // Empty or whitespace text passes through to break and returns null, so a
                    // bound nullable number is cleared.
                    if (targetType == typeof(string) ||
                        targetType == typeof(object)) return str;
                    if (targetType == typeof(decimal) || targetType == typeof(decimal?))
                    {
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            // Text that cannot be parsed returns null, which a non-nullable target
                            // cannot take.
                            if (decimal.TryParse(str, out var d))
                            {
                                return d;
                            }

                            return null;
                        }
                    }
                    if (targetType == typeof(double) || targetType == typeof(double?))
                    {
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            if (double.TryParse(str, out var d))
                            {
                                return d;
                            }

                            return null;
                        }
                    }
                    if (targetType == typeof(float) || targetType == typeof(float?))
                    {
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            if (float.TryParse(str, out var f))
                            {
                                return f;
                            }

                            return null;
                        }
                    }
                    if ((targetType == typeof(int) || targetType == typeof(int?)) && !string.IsNullOrWhiteSpace(str))
                    {
                        if (int.TryParse(str, out var i))
                        {
                            return i;
                        }

                        return null;
                    }

                    break;
                }
                case DateTime time:
                {
                    if (targetType == typeof(DateTime)) return time;
                    if (targetType == typeof(LocalDate))
                    {
                        // Only the date is kept; the time and Kind are dropped.
                        return new LocalDate(time.Year, time.Month, time.Day);
                    }

                    break;
                }
                case TimeSpan span:
                {
                    if (targetType == typeof(Duration) || targetType == typeof(Duration?))
                    {
                        return Duration.FromTicks(span.Ticks);
                    }
                    if (targetType == typeof(LocalTime) || targetType == typeof(LocalTime?))
                    {
                        // Only the time-of-day parts are used, so whole days in the TimeSpan are
                        // dropped, e.g. 1.02:00 becomes 02:00.
                        return new LocalTime(span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
                    }
                    if (targetType == typeof(Period))        
                    {
                        return Period.FromTicks(span.Ticks);
                    }

                    break;
                }
                case null:
                {
                    return null;
                }
            }

            return null;
        }
    }
}
