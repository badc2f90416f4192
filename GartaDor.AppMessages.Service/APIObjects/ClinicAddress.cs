/*
 * An address of a clinic from the API; either coordinate may be null.
 */
namespace GartaDor.AppMessages.Service.APIObjects
{
	public class ClinicAddress
	{
		public string CompleteAddress { get; set; }
		public string City { get; set; }
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }
	}
}
