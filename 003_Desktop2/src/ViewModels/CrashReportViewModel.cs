/*
 * Sends the stored crash exception to a Raygun client, tagged with the name and email the user
 * typed in, and then shuts the application down. The lazily created WyslijCommand runs Wyslij. The
 * client is kept in a static field so that later sends reuse it. If the client cannot be created,
 * the application closes without sending anything.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;
using System;
using System.Windows;

namespace Desktop2.ViewModels
{

    [POCOViewModel]
    public class CrashReportViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every instance of this view model shares one client once it has been created.
        /// </summary>
        private static RaygunClient _client;

        public string Imie { get; set; }
        public string Nazwisko { get; set; }
        public string Email { get; set; }

        System.Windows.Input.ICommand _WyslijCommand;
        public System.Windows.Input.ICommand WyslijCommand {
            get {
                if( _WyslijCommand == null ) {
                    _WyslijCommand = new DevExpress.Mvvm.DelegateCommand(Wyslij);
                }
                return _WyslijCommand;
            }
        }

        private void Wyslij()
        {
            try
            {
                // The client is created on the first send only. An exception from the constructor
                // is swallowed, which leaves the field null.
                if (_client == null)
                {
                    _client = new RaygunClient("YOUR_RAYGUN_API_KEY");
                }
            }
            catch (Exception)
            {
                // ignorowanie
            }

            // With no client the method ends the same way as a successful send, by shutting down,
            // but nothing is reported.
            if (_client == null)
            {
                Application.Current.Shutdown();
                return;
            }

            // The email is used both as the user identifier and as the identifier inside UserInfo.
            // Nazwisko goes into FullName.
            _client.User = Email;
            _client.UserInfo = new RaygunIdentifierMessage(Email)
            {
                IsAnonymous = false,
                FullName = Nazwisko,
                FirstName = Imie
            };
            
            _client.ApplicationVersion = "2016";
            // Sends whatever GlobalVar.ErrException holds at the moment the command runs, so it
            // has to be set before this view is used.
            _client.Send(GlobalVar.ErrException);
            Application.Current.Shutdown();
        }
    }
}
