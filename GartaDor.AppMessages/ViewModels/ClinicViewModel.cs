using GartaDor.AppMessages.Service.APIObjects;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels
{
    /// <summary>
    /// A clinic row: the clinic with its logo as an image.
    /// </summary>
    public class ClinicViewModel : Clinic
    {
        public ImageSource LogoImage { get; set; }
    }
}
