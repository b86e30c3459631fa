/*
 * Holds page paths for relative navigation and exposes one shared LocalizedStrings instance
 * through an instance property.
 */
namespace LockTemp
{
	public class R
	{
		public class page
		{
		    public const string about = "/AboutPage.xaml";
		    public const string manual_location = "/ManualLocationPage.xaml";
		}

		private static LocalizedStrings m_localizedresources = new LocalizedStrings(); 

		public LocalizedStrings strings 
		{
		    get { return m_localizedresources; }
		}
	} // end R
}
