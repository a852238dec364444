using System;

namespace Briralio
{
	/// <summary>
	/// Holds the one provider of service T. Providing a new one cleans up the one it replaces.
	/// </summary>
	public static class ServiceLocator<T> where T : Service
	{
		private static T service;

		public static event EventHandler OnServiceChanged;

		public static T GetService()
		{
			return service;
		}

		public static void Provide(T newService)
		{
			if(service != null && service != newService)
				service.Cleanup();

			service = newService;

			OnServiceChanged.Fire(newService, EventArgs.Empty);
		}

		/// <summary>
		/// True when nothing is provided or the provider is the bare base class T.
		/// </summary>
		public static bool IsNullOrDefaultService()
		{
			return service == null || service.GetType() == typeof(T);
		}
	}
}
