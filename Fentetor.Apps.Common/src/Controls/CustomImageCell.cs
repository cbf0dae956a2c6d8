/*
 * An ImageCell whose text color is set at construction to FentetorStyle.FarbeTextMenue.
 */
using Fentetor.Apps.Common;

using Xamarin.Forms;

namespace Fentetor.Apps.Common.Controls
{
    public class CustomImageCell : ImageCell
    {
        public CustomImageCell() : base()
        {
            TextColor = FentetorStyle.FarbeTextMenue;
        }
    }
}
