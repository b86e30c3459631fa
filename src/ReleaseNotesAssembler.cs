// IMPORTANT: READ HOW TO PREPEND BEFORE \n (\r needs to be considered):
// http://msdn.microsoft.com/en-us/library/system.text.stringbuilder.insert(v=vs.110).aspx
// http://msdn.microsoft.com/en-us/library/system.environment.newline.aspx

namespace LockTemp
{
	/// <summary>
	/// Builds release notes newest first: each add queues a bullet line for the pending version,
	/// and completeVersion puts that version's heading and bullets in front of everything assembled
	/// so far.
	/// </summary>
	public class ReleaseNotesAssembler
	{
	    private string m_releaseNotes = "";
	    private string m_currentVersionReleaseNotes = "";

	    public ReleaseNotesAssembler() 
	    {
	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_INITIAL_RELEASE);
	        completeVersion("1.00.000");

	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_ERROR_REPORTING);
	        completeVersion("1.02.000");

	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_GPS_ACCURACY);
	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_DATA_UI);
	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_MANUAL_LOCATION);
	        completeVersion("1.03.000");

	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_SWITCHED_TO_NEW_WEATHER_SERVICE);
	        completeVersion("1.07.000");

	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_IMPROVED_ERROR_REPORTING);
	        completeVersion("1.08.000");

	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_FIXED_BUG_IN_TEMP_ALIEN_REGIONAL_FORMATTING);
	        completeVersion("1.09.000");

	        add(LockTemp.Resources.AppResources.IDST_RELNOTE_FIXED_BUG_IN_TEMP_ALIEN_REGIONAL_FORMATTING);
	        completeVersion("2.00.000");
	    }

	    public override string ToString() // C#
	    {
	        return m_releaseNotes;
	    }

	    public string toString() // Java compatibility
	    {
	        return m_releaseNotes;
	    }

	    private void add(string releaseNote)
	    {
	        string line = "* ";
	        line += releaseNote;
	        line += "\n";

	        m_currentVersionReleaseNotes += line;
	    }

	    /// <summary>
	    /// Example: after 1.00.000 with note A the text is "1.00.000\n* A\n"; adding B and
	    /// completing 1.02.000 gives "1.02.000\n* B\n\n1.00.000\n* A\n", with the Length check
	    /// adding the blank line between versions and none after the oldest.
	    /// </summary>
	    private void completeVersion(string version)
	    {
	        if (m_releaseNotes.Length > 0)
	            m_currentVersionReleaseNotes += "\n";

	        m_currentVersionReleaseNotes = version + "\n" + m_currentVersionReleaseNotes;

	        m_releaseNotes = m_currentVersionReleaseNotes + m_releaseNotes;

	        // Reset so the next version starts with no bullets; completing a version with no add
	        // calls yields a heading with no lines.
	        m_currentVersionReleaseNotes = "";
	    }

	} // end ReleaseNotesAssembler
}
