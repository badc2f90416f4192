// Stands in for the Acr.UserDialogs package: each dialog prints what it would show on the phone.
using System;

namespace Acr.UserDialogs
{
	public interface IUserDialogs
	{
		void Alert(string message, string title = null, string okText = null);
		void ShowLoading(string title = null);
		void HideLoading();
		void ShowSuccess(string message, int timeoutMillis = 0);
	}

	public static class UserDialogs
	{
		public static IUserDialogs Instance { get; } = new ConsoleDialogs();

		/// <summary>
		/// This stub does nothing here, whereas the package's Android Init records the activity its
		/// dialogs attach to.
		/// </summary>
		public static void Init(object activity)
		{
		}

		class ConsoleDialogs : IUserDialogs
		{
			public void Alert(string message, string title = null, string okText = null) =>
				Console.WriteLine(title == null ? $"[alerta] {message}" : $"[alerta] {title}: {message}");

			public void ShowLoading(string title = null) => Console.WriteLine("[carregando]");

			public void HideLoading() => Console.WriteLine("[carregado]");

			public void ShowSuccess(string message, int timeoutMillis = 0) => Console.WriteLine($"[sucesso] {message}");
		}
	}
}
