// Stands in for the app's REST API: the records it keeps, as the data file holds them.
namespace GartaDor.AppMessages.Stubs.MessagesApi;

public class Data
{
	public List<CompanyType> CompanyTypes { get; set; } = new();
	public List<Company> Companies { get; set; } = new();
	public List<Account> Accounts { get; set; } = new();
	public List<Msg> Messages { get; set; } = new();
	public List<Schedule> Schedules { get; set; } = new();
	public List<Preparation> Preparations { get; set; } = new();
	public List<Questionnaire> Questionnaires { get; set; } = new();
}

public class CompanyType { public int Id { get; set; } public string Name { get; set; } }

public class Company
{
	public int Id { get; set; }
	public string Name { get; set; }
	public string Logo { get; set; }
	public int? CompanyTypeId { get; set; }
	public List<Address> Addresses { get; set; } = new();
}

public class Address
{
	public string CompleteAddress { get; set; }
	public string City { get; set; }
	public double? Latitude { get; set; }
	public double? Longitude { get; set; }
}

public class Account
{
	public int Id { get; set; }
	public string Name { get; set; }
	public string Email { get; set; }
	public string Password { get; set; }
	public string Token { get; set; }
	public string PhoneNumber { get; set; }
	public List<int> Companies { get; set; } = new();
	public List<string> FcmTokens { get; set; } = new();
}

public class Msg
{
	public int MessageId { get; set; }
	public int AccountId { get; set; }
	public int CompanyId { get; set; }
	public string Title { get; set; }
	public string Body { get; set; }
	public string Image { get; set; }
	public DateTime SentDate { get; set; }
	public int MessageType { get; set; }
	public string MessageTypeText { get; set; }
	public bool IsImportant { get; set; }
	public bool Read { get; set; }
}

public class Schedule
{
	public int Id { get; set; }
	public int AccountId { get; set; }
	public int CompanyId { get; set; }
	public string PhoneNumber { get; set; }
	public string Client { get; set; }
	public DateTime? Date { get; set; }
	public bool? ConfirmedByClient { get; set; }
	// The request the client sent: weekday (0 Domingo), month (0 Janeiro) and year.
	public int? Day { get; set; }
	public int? Month { get; set; }
	public int? Year { get; set; }
}

public class Preparation
{
	public long MessageId { get; set; }
	public int AccountId { get; set; }
	public int CompanyId { get; set; }
	public string PhoneNumber { get; set; }
	public string MessageTitle { get; set; }
	public string MessageBody { get; set; }
	public bool Readed { get; set; }
}

public class Questionnaire
{
	public int Id { get; set; }
	public int AccountId { get; set; }
	public int CompanyId { get; set; }
	public string Title { get; set; }
	public List<QuestionItem> Questions { get; set; } = new();
	public List<Answer> Answers { get; set; }
}

public class QuestionItem { public int Id { get; set; } public string Question { get; set; } }

public class Answer { public int idQuestao { get; set; } public string resposta { get; set; } }
