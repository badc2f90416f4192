/*
 * Adds no members to Clinic; list views get a separate type that carries every Clinic member
 * unchanged.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels.ListViewModels
{
    public class ListClinicListViewModel : Clinic
    {
       
    }
}
