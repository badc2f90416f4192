/*
 * Holds the values a share page binds to: a link, a header, the user and the clinic. Each property
 * setter raises a change notification only when the new value differs from the stored one. The
 * constructor catches and drops any exception from these assignments, so construction does not
 * fail on them.
 */
using System;
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace GartaDor.AppMessages.ViewModels
{
    public class SharingPageViewModel : BaseViewModel
    {
        string _sharingLink;
        string _headerText;
        CurrentUser _actualUser;
        Clinic _clinic;


        public SharingPageViewModel(CurrentUser currentUser, Clinic clinic)
        {
            try
            {
                // The link is a fixed literal; nothing here derives it from the user or the
                // clinic.
                SharingLink = "https://www.google.com.br";
                HeaderText = "Compartilhar";
                ActualUser = currentUser;
                Clinic = clinic;
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Title is fixed and does not follow HeaderText.
        /// </summary>
        public override string Title => "Comunicador";

        public string SharingLink
        {
            get => _sharingLink;
            set
            {
                if(_sharingLink != value)
                {
                    _sharingLink = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string HeaderText
        {
            get => _headerText;
            set
            {
                if(_headerText != value)
                {
                    _headerText = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The user and the clinic are stored and notified, but nothing in this class reads them.
        /// </summary>
        public CurrentUser ActualUser
        {
            get => _actualUser;
            set
            {
                if(_actualUser != value)
                {
                    _actualUser = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public Clinic Clinic
        {
            get => _clinic;
            set
            {
                if(_clinic != value)
                {
                    _clinic = value;
                    NotifyPropertyChanged();
                }
            }
        }

    }
}
