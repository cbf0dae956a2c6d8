/*
 * Enumerates form element kinds, mostly mirroring HTML input types plus select, textarea and
 * hidden fields; member order fixes the underlying integer values.
 */
using Xamarin.Forms;

namespace Fentetor.App2.Models
{
    public enum FormElementType
    {
        InputCheckbox,
        InputRadio,
        InputText,
        InputDate,
        InputNumber,
        InputDateTimeLocal,
        InputTime,
        InputMonth,
        Select,
        TextArea,
        InputHidden,
        InputEmail,
        InputPassword,
        InputRange,
        InputSearch,
        InputTel,
        InputUrl,
        InputWeek
    }
}
