/*
 * Backs a confirmation popup whose title, message and OK label come from its init data, and turns
 * the OK press into a MessagingCenter message chosen by the title. The commands exist only after
 * Init has run. Ok only sends a message and leaves closing the popup to whoever receives it, while
 * Cancel closes the popup itself.
 */
using FreshMvvm;
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Songbook.Services;
using Xamarin.Forms;
using System.Windows.Input;



namespace Songbook.PageModels
{
    public class PromptPopupPageModel : FreshBasePageModel
    {


        /// <summary>
        /// initData must be an object array of three strings in the order title, message, OK text;
        /// any item that is not a string becomes null through the as cast.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            var pars = initData as object[];

            Title = pars[0] as string;
            Message = pars[1] as string;
            OkText = pars[2] as string;


            OkCommand = new Command(Ok);
            CancelCommand = new Command(async () => await Cancel());



        }

        private string _Title;
        public string Title
        {
            get => _Title;

            set
            {
                if (string.Equals(_Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                _Title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private string _Message;
        public string Message
        {
            get => _Message;

            set
            {
                if (string.Equals(_Message, value, StringComparison.Ordinal))
                {
                    return;
                }

                _Message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        private string _OkText;
        public string OkText
        {
            get => _OkText;

            set
            {
                if (string.Equals(_OkText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _OkText = value;
                RaisePropertyChanged(nameof(OkText));
            }
        }










        private ICommand _OkCommand;
        public ICommand OkCommand
        {
            get => _OkCommand;

            set
            {
                if (Equals(_OkCommand, value))
                {
                    return;
                }

                _OkCommand = value;
                RaisePropertyChanged(nameof(OkCommand));
            }
        }


        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get => _CancelCommand;

            set
            {
                if (Equals(_CancelCommand, value))
                {
                    return;
                }

                _CancelCommand = value;
                RaisePropertyChanged(nameof(CancelCommand));
            }
        }



        /// <summary>
        /// The title picks the message: exactly "Send Message" sends "Send" on "SendSMS", and any
        /// other title sends "Delete" on "DeletePlaylist", which PlaylistPageModel answers by
        /// deleting its playlist and closing all popups.
        /// </summary>
        public void Ok()
        {

           

            if (Title == "Send Message")
                MessagingCenter.Send<string>("Send", "SendSMS");
            else
                MessagingCenter.Send<string>("Delete", "DeletePlaylist");
        }

        /// <summary>
        /// Closes only this popup, animated, and sends no message.
        /// </summary>
        public async Task Cancel()
        {

            await CoreMethods.PopPopupPageModel(true);

        }






    }
}
