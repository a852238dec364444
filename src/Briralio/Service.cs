namespace Briralio
{
	/// <summary>
	/// Base of every service provider. The bare provider classes deriving from it do nothing, and
	/// ServiceLocator treats them as the default (disabled) service.
	/// </summary>
	public abstract class Service : IService
	{
		public string m_Name { get { return GetType().Name; } }

		protected Service()
		{
		}

		public virtual void Cleanup()
		{
		}
	}
}
