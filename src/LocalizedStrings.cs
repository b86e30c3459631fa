/*
 * Exposes one shared resource instance through an instance property, so bindings can reach
 * localized strings.
 */
namespace LockTemp
{
	/// Provides access to string resources.
	public class LocalizedStrings
	{
		private static LockTemp.Resources.AppResources _localizedResources = new LockTemp.Resources.AppResources();

		public LockTemp.Resources.AppResources LocalizedResources { get { return _localizedResources; } }
	}
}
