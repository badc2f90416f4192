namespace GartaDor.AppMessages.Service.APIRequest
{
	/// <summary>
	/// An appointment request: Day is the weekday (0 Domingo to 6 Sábado), Month 0 Janeiro to 11
	/// Dezembro.
	/// </summary>
	public class ScheduleRequest
	{
		public int Day { get; set; }
		public int Month { get; set; }
		public int Year { get; set; }
		public string PhoneNumber { get; set; }
		public int CompanyId { get; set; }
	}
}
