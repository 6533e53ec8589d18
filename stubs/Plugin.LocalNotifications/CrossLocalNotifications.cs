// Stand-in for Xam.Plugins.Notifier (Plugin.LocalNotifications), which the package registry here
// does not serve. The phone's notifications are shown on the output, each with its time.
using System;

namespace Plugin.LocalNotifications
{
    public class CrossLocalNotifications
    {
        public static CrossLocalNotifications Current { get; } = new CrossLocalNotifications();

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            Console.WriteLine($"[notification {id} at {notifyTime:yyyy-MM-dd HH:mm:ss}] {title}: {body}");
        }
    }
}
