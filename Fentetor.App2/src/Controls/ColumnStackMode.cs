/*
 * Two-state enum for a column stack: Collapsed or Expanded.
 */
using Xamarin.Forms;

namespace Fentetor.App2.Controls
{
    public enum ColumnStackMode
    {
        Collapsed,
        Expanded
    }
}
