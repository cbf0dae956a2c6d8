/*
 * Shows the Material Design icon license as plain scrollable text read from a resource embedded in
 * the assembly.
 */
using Xamarin.Forms;
using System.IO;
using System.Reflection;

namespace Fentetor.Apps.Common.Views
{
    public class MaterialDesignLicensePage : ContentPage
    {
        public MaterialDesignLicensePage()
        {
            var label = new Label
            {
                Text = LadeText()
            };

            var scroll = new ScrollView
            {
                Content = label
            };


            Content = scroll;
        }

        private static string LadeText()
        {
            // DatenschutzerklaerungPage's type only serves to locate the assembly that holds the
            // embedded text.
            var assembly = typeof(DatenschutzerklaerungPage).GetTypeInfo().Assembly;

            string text;
            // A wrong resource name yields a null stream, and the StreamReader constructor then
            // throws.
            using (var streamReader =
                new StreamReader(
                    assembly.GetManifestResourceStream("Fentetor.Apps.Common.Resources.MaterialDesign_license.txt")))
            {
                text = streamReader.ReadToEnd();
            }

            return text;
        }
    }

}
