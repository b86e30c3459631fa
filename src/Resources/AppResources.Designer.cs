namespace LockTemp.Resources
{
  using System.ComponentModel;
  using System.Globalization;
  using System.Resources;

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public class AppResources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal AppResources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          ResourceManager temp = new ResourceManager("LockTemp.Resources.AppResources", typeof(AppResources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    public static string IDST_APP_NAME { get { return ResourceManager.GetString("IDST_APP_NAME", resourceCulture); } }
    public static string IDST_CELCIUS_CAPTION { get { return ResourceManager.GetString("IDST_CELCIUS_CAPTION", resourceCulture); } }
    public static string IDST_DATA { get { return ResourceManager.GetString("IDST_DATA", resourceCulture); } }
    public static string IDST_EMAIL_LAST_RESPONSE_BELOW { get { return ResourceManager.GetString("IDST_EMAIL_LAST_RESPONSE_BELOW", resourceCulture); } }
    public static string IDST_EMAIL_LOCKTEMP_ERROR_FEEDBACK { get { return ResourceManager.GetString("IDST_EMAIL_LOCKTEMP_ERROR_FEEDBACK", resourceCulture); } }
    public static string IDST_EMAIL_LOCKTEMP_ERROR_REPORT { get { return ResourceManager.GetString("IDST_EMAIL_LOCKTEMP_ERROR_REPORT", resourceCulture); } }
    public static string IDST_ERROR_UPDATING_TEMP { get { return ResourceManager.GetString("IDST_ERROR_UPDATING_TEMP", resourceCulture); } }
    public static string IDST_FAHRENHEIT_CAPTION { get { return ResourceManager.GetString("IDST_FAHRENHEIT_CAPTION", resourceCulture); } }
    public static string IDST_FAILED { get { return ResourceManager.GetString("IDST_FAILED", resourceCulture); } }
    public static string IDST_FAILED_BLURB { get { return ResourceManager.GetString("IDST_FAILED_BLURB", resourceCulture); } }
    public static string IDST_FEEDBACK { get { return ResourceManager.GetString("IDST_FEEDBACK", resourceCulture); } }
    public static string IDST_FLAG_SUPPORT_EMAIL_ADDRESS { get { return ResourceManager.GetString("IDST_FLAG_SUPPORT_EMAIL_ADDRESS", resourceCulture); } }
    public static string IDST_HOME_PAGE_URL { get { return ResourceManager.GetString("IDST_HOME_PAGE_URL", resourceCulture); } }
    public static string IDST_HOME_PAGE_URL_WITH_HTTP_PREFIX { get { return ResourceManager.GetString("IDST_HOME_PAGE_URL_WITH_HTTP_PREFIX", resourceCulture); } }
    public static string IDST_LOCATION { get { return ResourceManager.GetString("IDST_LOCATION", resourceCulture); } }
    public static string IDST_LOCATION_AUTO { get { return ResourceManager.GetString("IDST_LOCATION_AUTO", resourceCulture); } }
    public static string IDST_LOCATION_BLURB { get { return ResourceManager.GetString("IDST_LOCATION_BLURB", resourceCulture); } }
    public static string IDST_LOCATION_DISABLED { get { return ResourceManager.GetString("IDST_LOCATION_DISABLED", resourceCulture); } }
    public static string IDST_LOCATION_MANUAL { get { return ResourceManager.GetString("IDST_LOCATION_MANUAL", resourceCulture); } }
    public static string IDST_LOCATION_MANUAL_INSTRUCTIONS { get { return ResourceManager.GetString("IDST_LOCATION_MANUAL_INSTRUCTIONS", resourceCulture); } }
    public static string IDST_LOCK_INSTRUCTIONS { get { return ResourceManager.GetString("IDST_LOCK_INSTRUCTIONS", resourceCulture); } }
    public static string IDST_LOCK_INSTRUCTIONS_NOTE { get { return ResourceManager.GetString("IDST_LOCK_INSTRUCTIONS_NOTE", resourceCulture); } }
    public static string IDST_LOCK_TEMP_AGENT_NAME { get { return ResourceManager.GetString("IDST_LOCK_TEMP_AGENT_NAME", resourceCulture); } }
    public static string IDST_LONG_APP_NAME { get { return ResourceManager.GetString("IDST_LONG_APP_NAME", resourceCulture); } }
    public static string IDST_LONG_COMPANY_NAME { get { return ResourceManager.GetString("IDST_LONG_COMPANY_NAME", resourceCulture); } }
    public static string IDST_MENU_VISIT_US_ON_WEB { get { return ResourceManager.GetString("IDST_MENU_VISIT_US_ON_WEB", resourceCulture); } }
    public static string IDST_MENUITEM_ABOUT { get { return ResourceManager.GetString("IDST_MENUITEM_ABOUT", resourceCulture); } }
    public static string IDST_MENUITEM_CANCEL { get { return ResourceManager.GetString("IDST_MENUITEM_CANCEL", resourceCulture); } }
    public static string IDST_MENUITEM_BELDAVO { get { return ResourceManager.GetString("IDST_MENUITEM_BELDAVO", resourceCulture); } }
    public static string IDST_MENUITEM_FIND_ME { get { return ResourceManager.GetString("IDST_MENUITEM_FIND_ME", resourceCulture); } }
    public static string IDST_MENUITEM_OK { get { return ResourceManager.GetString("IDST_MENUITEM_OK", resourceCulture); } }
    public static string IDST_MENUITEM_PURCHASE { get { return ResourceManager.GetString("IDST_MENUITEM_PURCHASE", resourceCulture); } }
    public static string IDST_MENUITEM_REFRESH { get { return ResourceManager.GetString("IDST_MENUITEM_REFRESH", resourceCulture); } }
    public static string IDST_MENUITEM_UNITS { get { return ResourceManager.GetString("IDST_MENUITEM_UNITS", resourceCulture); } }
    public static string IDST_MENUITEM_VIEW_RELEASE_NOTES { get { return ResourceManager.GetString("IDST_MENUITEM_VIEW_RELEASE_NOTES", resourceCulture); } }
    public static string IDST_NUMBER_EXPLANATION { get { return ResourceManager.GetString("IDST_NUMBER_EXPLANATION", resourceCulture); } }
    public static string IDST_PRIVACY_POLICY { get { return ResourceManager.GetString("IDST_PRIVACY_POLICY", resourceCulture); } }
    public static string IDST_PRIVACY_POLICY_BLURB { get { return ResourceManager.GetString("IDST_PRIVACY_POLICY_BLURB", resourceCulture); } }
    public static string IDST_REFRESHING_DATA { get { return ResourceManager.GetString("IDST_REFRESHING_DATA", resourceCulture); } }
    public static string IDST_RELNOTE_DATA_UI { get { return ResourceManager.GetString("IDST_RELNOTE_DATA_UI", resourceCulture); } }
    public static string IDST_RELNOTE_ERROR_REPORTING { get { return ResourceManager.GetString("IDST_RELNOTE_ERROR_REPORTING", resourceCulture); } }
    public static string IDST_RELNOTE_FIXED_BUG_IN_TEMP_ALIEN_REGIONAL_FORMATTING { get { return ResourceManager.GetString("IDST_RELNOTE_FIXED_BUG_IN_TEMP_ALIEN_REGIONAL_FORMATTING", resourceCulture); } }
    public static string IDST_RELNOTE_GPS_ACCURACY { get { return ResourceManager.GetString("IDST_RELNOTE_GPS_ACCURACY", resourceCulture); } }
    public static string IDST_RELNOTE_IMPROVED_ERROR_REPORTING { get { return ResourceManager.GetString("IDST_RELNOTE_IMPROVED_ERROR_REPORTING", resourceCulture); } }
    public static string IDST_RELNOTE_INITIAL_RELEASE { get { return ResourceManager.GetString("IDST_RELNOTE_INITIAL_RELEASE", resourceCulture); } }
    public static string IDST_RELNOTE_MANUAL_LOCATION { get { return ResourceManager.GetString("IDST_RELNOTE_MANUAL_LOCATION", resourceCulture); } }
    public static string IDST_RELNOTE_SWITCHED_TO_NEW_WEATHER_SERVICE { get { return ResourceManager.GetString("IDST_RELNOTE_SWITCHED_TO_NEW_WEATHER_SERVICE", resourceCulture); } }
    public static string IDST_REPORT_ERROR { get { return ResourceManager.GetString("IDST_REPORT_ERROR", resourceCulture); } }
    public static string IDST_SETTINGS { get { return ResourceManager.GetString("IDST_SETTINGS", resourceCulture); } }
    public static string IDST_SETUP_LOCK_SCREEN { get { return ResourceManager.GetString("IDST_SETUP_LOCK_SCREEN", resourceCulture); } }
    public static string IDST_TEMPERATURE_IS_X { get { return ResourceManager.GetString("IDST_TEMPERATURE_IS_X", resourceCulture); } }
    public static string IDST_TEMPERATURE_WILL_SHOW_AS_X { get { return ResourceManager.GetString("IDST_TEMPERATURE_WILL_SHOW_AS_X", resourceCulture); } }
    public static string IDST_TOAST_ERRORS_BLURB { get { return ResourceManager.GetString("IDST_TOAST_ERRORS_BLURB", resourceCulture); } }
    public static string IDST_TOAST_ERRORS_SWITCH_CAPTION { get { return ResourceManager.GetString("IDST_TOAST_ERRORS_SWITCH_CAPTION", resourceCulture); } }
    public static string IDST_WHY { get { return ResourceManager.GetString("IDST_WHY", resourceCulture); } }
    public static string ResourceFlowDirection { get { return ResourceManager.GetString("ResourceFlowDirection", resourceCulture); } }
    public static string ResourceLanguage { get { return ResourceManager.GetString("ResourceLanguage", resourceCulture); } }
  }
}
