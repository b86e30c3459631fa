using Microsoft.Phone.Scheduler;

namespace TileUpdaterLibrary
{
    /** the background agent the phone runs every 30 minutes: one update of the lock screen count from the saved settings. */
    public class ScheduledAgent : ScheduledTaskAgent
    {
        protected override async void OnInvoke(ScheduledTask task)
        {
            SharedPreferences prefs = new SharedPreferences();
            await new TileUpdater(prefs).Update();
            prefs.save();
            NotifyComplete();
        }
    }
}
