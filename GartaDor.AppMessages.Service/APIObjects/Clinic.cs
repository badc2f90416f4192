namespace GartaDor.AppMessages.Service.APIObjects
{
	/// <summary>
	/// A clinic (company) as the API returns it. Logo is an absolute URL.
	/// </summary>
	public class Clinic
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Logo { get; set; }
		public int? CompanyTypeId { get; set; }
		public int UnreadMessages { get; set; }
	}
}
