/*
 * Picks a template by device idiom and ignores the item: phones get PhoneDataTemplate, every other
 * idiom, desktop included, gets TabletDataTemplate.
 */
using Xamarin.Forms;

namespace Fentetor.App2.Functions
{
    public class PhoneTabletDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PhoneDataTemplate { get; set; }

        public DataTemplate TabletDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return Device.Idiom == TargetIdiom.Phone ? PhoneDataTemplate : TabletDataTemplate;
        }
    }
}
