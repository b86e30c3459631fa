using System;
using System.Windows;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using System.Reflection;
using System.Globalization;

namespace LockTemp
{
	public partial class AboutPage : PhoneApplicationPage
	{
		//-------------------------------------------------------------------

		private static float m_cachedCurrentVersion = 0.0f;
		private const string TAG = "AboutPage";

		//-------------------------
		// code
		//-------------------------

		// CONSTRUCTOR
		public AboutPage()
		{
			InitializeComponent();

			m_visitHomePageButton.Click += OnCommandVisitHomePage;
			m_privacyPolicyButton.Click += OnCommandPrivacyPolicy;

			// Show runs after InitializeComponent so that the named text blocks exist when it
			// assigns to them.
			Show();
		}

		private void OnCommandVisitHomePage(object sender, RoutedEventArgs e)
		{
			gotoUrl(LockTemp.Resources.AppResources.IDST_HOME_PAGE_URL_WITH_HTTP_PREFIX);
		}
		private void OnCommandPrivacyPolicy(object sender, RoutedEventArgs e)
		{
			MessageBox.Show(LockTemp.Resources.AppResources.IDST_PRIVACY_POLICY_BLURB);
		}

		public static bool gotoUrl(string url)
		{
			bool ret = false;

			try
			{
				// Returns true only when the browser task was shown without an exception; for
				// example, a string the Uri constructor rejects leaves the result false.
				WebBrowserTask webBrowserTask = new WebBrowserTask();
				webBrowserTask.Uri = new Uri(url);
				webBrowserTask.Show();
				ret = true;
			} catch (Exception e)
			{
			}

			return ret;
		}

		/** returns current program version as a floating point. caches result. worst case it will return a number <= 0.  best case it will return something > 0. */
		public static float GetCurrentVersion()
		{
			float ret = 0;

			// A positive cached value is reused, while zero means not yet computed or a failed
			// parse, so a failure is retried on the next call.
			if (m_cachedCurrentVersion > 0)
			{
				ret = m_cachedCurrentVersion;
			}
			else
			{
				try
				{
					int major;
					int minor;
					int build;
					GetCurrentVersionInParts(out major, out minor, out build);
					m_cachedCurrentVersion = major;
					// Minor goes into hundredths and build into hundred-thousandths, so 2.3.456
					// gives 2 + 0.03 + 0.00456 = 2.03456.
					m_cachedCurrentVersion += minor / 100f;
					m_cachedCurrentVersion += build / 100000f;
				} catch (Exception e)
				{
				}
				ret = m_cachedCurrentVersion;
			}

			return ret;
        }

        private static void GetCurrentVersionInParts(out int major, out int minor, out int build)
        {
            Assembly assemblyInfo = Assembly.GetExecutingAssembly();
            string fullName = assemblyInfo.FullName;
            string[] commaDelimitedStrings = fullName.Split(',');
            // An assembly full name has the form "Name, Version=a.b.c.d, Culture=...,
            // PublicKeyToken=...", so the second comma field holds the version. Only its first
            // three dotted parts are read and the fourth is ignored.
            string versionString = commaDelimitedStrings[1];
            string versionNumber = versionString.Split('=')[1];
            string[] dotDelimitedStrings = versionNumber.Split('.');
            major = Int32.Parse(dotDelimitedStrings[0]);
            minor = Int32.Parse(dotDelimitedStrings[1]);
            build = Int32.Parse(dotDelimitedStrings[2]);
        }

        public static string GetCurrentHumanReadableVersion()
        {
            // The "?" stays as the result when parsing the assembly name throws.
            var ret = "?";
            try
            {
                int major = 0;
                int minor = 0;
                int build = 0;
                GetCurrentVersionInParts(out major, out minor, out build);
                // we want this to be 2.03.456 not 2.3.456
                ret = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:000}", major, minor, build);
            }
            catch (Exception e)
            {
            }
            return ret;
        }

        private void Show()
		{
			//-------------

			string appDisplayNameString = "";
			appDisplayNameString += LockTemp.Resources.AppResources.IDST_LONG_APP_NAME;
			appDisplayNameString += " ";
			appDisplayNameString += GetCurrentHumanReadableVersion();

			int yearInt = DateTime.Now.Year;

			string copyrightVisitUsString = "";

			//----
			// copyright and visit us:
			//----
			copyrightVisitUsString += "© " + LockTemp.Resources.AppResources.IDST_LONG_COMPANY_NAME + " " + yearInt + "\n";
			copyrightVisitUsString += LockTemp.Resources.AppResources.IDST_MENU_VISIT_US_ON_WEB;

			//----
			// release notes:
			//----
			string releaseNotesString = "";

			releaseNotesString += LockTemp.Resources.AppResources.IDST_MENUITEM_VIEW_RELEASE_NOTES + "\n";
			ReleaseNotesAssembler releaseNotesAssembler = new ReleaseNotesAssembler();
			releaseNotesString += releaseNotesAssembler.toString();

			//-------------

			m_versionStatic.Text = appDisplayNameString;
			m_copyrightVisitUsStatic.Text = copyrightVisitUsString;
			m_releaseNotesStatic.Text = releaseNotesString;
		}
	}
}
