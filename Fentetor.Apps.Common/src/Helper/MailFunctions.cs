/*
 * Opens the device mail composer with a message built from comma-separated address strings, a
 * subject, a body and an optional attachment. SendeMail replaces null or blank address strings
 * with empty ones and splits each at commas. TriggerMail then builds a Xamarin.Essentials
 * EmailMessage in plain text or HTML and hands it to the IPlatformFunctions implementation taken
 * from the DependencyService. Failures caught there are logged and shown to the user through
 * IAlertHandler, with a fixed text when the feature is not supported.
 */
using System;
using System.Linq;
using FentetorBusiness = Fentetor.BusinessLayer;
using FentetorResources = Fentetor.Apps.Common.Resources;

using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Interfaces;
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Logging;

using Xamarin.Essentials;

namespace Fentetor.Apps.Common.Helper
{
   public class MailFunctions
    {
        public static void SendeMail(IAlertHandler app, Logger logger, bool alsHtml, string empfaenger, string empfaengerInKopie = "", string empfaengerInBlindkopie = "", string betreff = "", string mailtext = "", string filepath = null, string mimetype = null)
        {
            if (string.IsNullOrWhiteSpace(empfaenger))
            {
                // Blank values become "" so that Split below never runs on null. "".Split(',')
                // still gives an array holding one empty string.
                empfaenger = "";
            }
            if (string.IsNullOrWhiteSpace(empfaengerInKopie))
            {
                empfaengerInKopie = "";
            }
            if (string.IsNullOrWhiteSpace(empfaengerInBlindkopie))
            {
                empfaengerInBlindkopie = "";
            }

            TriggerMail(empfaenger.Split(','), empfaengerInKopie.Split(','), empfaengerInBlindkopie.Split(','), betreff, mailtext, filepath, mimetype, alsHtml, app, logger);
        }

        private static void TriggerMail(string[] empfaenger, string[] empfaengerInKopie, string[] empfaengerInBlindkopie, string betreff, string mailtext, string filepath, string mimetype, bool alsHtml, IAlertHandler app, Logger logger)
        {
            try
            {
                EmailMessage message = new EmailMessage
                {
                    To = empfaenger.ToList(),
                    Cc = empfaengerInKopie.ToList(),
                    Bcc = empfaengerInBlindkopie.ToList(),
                    Subject = betreff,
                    BodyFormat = alsHtml ? EmailBodyFormat.Html : EmailBodyFormat.PlainText,
                    Body = mailtext
                };

                // The attachment is added only for a non-null filepath, and mimetype is passed on
                // as given, null included.
                if (filepath != null)
                {
                    EmailAttachment attachment = new EmailAttachment(filepath, mimetype);
                    message.Attachments.Add(attachment);
                }
                // The returned Task is not awaited, so only exceptions thrown before it is handed
                // back reach the catch blocks below.
                Xamarin.Forms.DependencyService.Get<IPlatformFunctions>().ComposeEmailAsync(message);
            }
            catch (FeatureNotSupportedException ex)
            {
                // This catch comes before the general one, so an unsupported mail feature gets its
                // own fixed message instead of the formatted error.
                logger.Error(typeof(MailFunctions), $"In emailMessenger.SendEmail(): {ex.GetType().Name}: {ex.Message}");
                ShowError(app, FentetorResources.AppResourcesCommon.SendeMailKeinVersand);
            }
            catch (Exception ex)
            {
                logger.Error(typeof(MailFunctions), $"In emailMessenger.SendEmail(): {ex.GetType().Name}: {ex.Message}");
                // SendeMailFehler is filled with the exception's type name and message as format
                // arguments 0 and 1.
                ShowError(app, string.Format(FentetorResources.AppResourcesCommon.SendeMailFehler, ex.GetType().Name, ex.Message));
            }
        }

        private static void ShowError(IAlertHandler app, string message)
        {
            // The alert Task is not awaited, so the alert is shown without waiting for the user.
            app.ShowAlert(FentetorResources.AppResourcesCommon.PopupFehler, message);
        }
    }
}
