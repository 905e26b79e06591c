/*
 * Backs a contact popup whose input ends up as an SMS to a recipient read from app settings. Init
 * builds an empty form, the category choices and a send command whose int parameter indexes the
 * categories. Send validates the form, builds the message text and opens a prompt popup. When the
 * prompt answers "Send", the constructor's "SendSMS" handler composes the SMS and closes all
 * popups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Input;
using Songbook.Models;
using Songbook.Models.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Songbook.PageModels
{
    public class ContactFormPopupPageModel : FreshMvvm.FreshBasePageModel
    {
        #region Fields

        /// <summary>
        /// Read once per instance from app settings, under the "recipient" key, when the model is
        /// built.
        /// </summary>
        private readonly string Recipient = AppSettingsManager.Settings["recipient"];
        private List<string> _categories;
        private Form _form;
        private string _message;
        private ICommand _sendCommand;

        #endregion

        public ContactFormPopupPageModel()
        {
            // The prompt popup sends its chosen action here; only "Send" opens the SMS composer,
            // then all popups close. A form closed before takes no part: only the open one sends.
            MessagingCenter.Subscribe<string>(this, "SendSMS", async (action) =>
            {
                if (action == "Send" && PopupNavigation.Instance.PopupStack.Any(page => page.BindingContext == this))
                {
                    await Sms.ComposeAsync(new SmsMessage(Message, Recipient));

                    await CoreMethods.PopAllPopups();
                }
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            Form = new Form();

            Categories = new List<string>
            {
                "Invalid Song",
                "Song request",
                "Other"
            };

            // The command parameter is the category's position in Categories, so the view must
            // pass an int from 0 to 2.
            SendCommand = new Command<int>(async (x) => await Send(x));
        }

        #region Properties

        public List<string> Categories
        {
            get { return _categories; }
            set
            {
                if (Equals(Categories, value))
                {
                    return;
                }

                _categories = value;
                RaisePropertyChanged(nameof(Categories));
            }
        }

        public Form Form
        {
            get { return _form; }
            set
            {
                if (Equals(Form, value))
                {
                    return;
                }

                _form = value;
                RaisePropertyChanged(nameof(Form));
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public ICommand SendCommand
        {
            get { return _sendCommand; }
            set
            {
                if (Equals(_sendCommand, value))
                {
                    return;
                }

                _sendCommand = value;
                RaisePropertyChanged(nameof(SendCommand));
            }
        }

        private async Task Send(int index)
        {
            // Each empty or malformed field gets its own message, so every problem shows at once
            // rather than one per attempt. These checks only set flags to true, never back to
            // false, so the check below also sees any flag still set from an earlier call.
            if (string.IsNullOrEmpty(Form.Name.Text))
            {
                Form.Name.NotValidMessageError = "Name is required";
                Form.Name.IsNotValid = true;
            }

            if (string.IsNullOrEmpty(Form.Email.Text))
            {
                Form.Email.NotValidMessageError = "Email is required";
                Form.Email.IsNotValid = true;
            }
            else if (!IsValidEmail(Form.Email.Text))
            {
                Form.Email.NotValidMessageError = "Invalid email";
                Form.Email.IsNotValid = true;
            }

            if (string.IsNullOrEmpty(Form.Message.Text))
            {
                Form.Message.NotValidMessageError = "Message is required";
                Form.Message.IsNotValid = true;
            }

            if (Form.Name.IsNotValid || Form.Email.IsNotValid || Form.Message.IsNotValid)
            {
                return;
            }

            // Example: name N, email E, index 1 and text T give "User: N", "E" and "Song request:
            // T" on three lines.
            Message = $"User: {Form.Name.Text}\n{Form.Email.Text}\n{Categories[index]}: {Form.Message.Text}";

            // Title, body and button text for the prompt; the button text is the same "Send" that
            // the handler above checks for.
            object[] viewParameters = {
                "Send Message",
                "This app will send an SMS message.\n\nSMS charges may apply.",
                "Send"
            };

            await CoreMethods.PushPopupPageModel<PromptPopupPageModel>(viewParameters, true);
        }

        private bool IsValidEmail(string email)
        {
            try
            {
                // MailAddress throws on input it can't parse, and the catch turns that into false.
                var addr = new MailAddress(email);

                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
