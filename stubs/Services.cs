// Stand-ins for the three outside services that Manager holds: the ad network (Advertisement),
// analytics (Analytics) and the games platform (SocialPlatforms). Each records what it is told,
// prints one line for it, and calls a callback back with success.
using System;
using System.Collections.Generic;

namespace Services {
    public class Service {
        public readonly List<string> calls = new List<string> ();

        protected void Record (string call) {
            calls.Add (call);
            Console.WriteLine (GetType ().Name + ": " + call);
        }
    }

    public class Advertisement : Service {
        public void ShowBanner () { Record ("ShowBanner"); }
        public void HideBanner () { Record ("HideBanner"); }
        public void ShowInterstitial () { Record ("ShowInterstitial"); }
    }

    public class Analytics : Service {
        public void LogScreen (string screen) { Record ("LogScreen " + screen); }
        public void LogEvent (string category, string action, string label, long value) {
            Record ($"LogEvent {category} {action} {label} {value}");
        }
    }

    public class SocialPlatforms : Service {
        public void ReportLifeSaver (int points) { Record ("ReportLifeSaver " + points); }
        public void ReportDeath () { Record ("ReportDeath"); }
        public void ReportPainter (int lines) { Record ("ReportPainter " + lines); }

        public void ReportProgress (double progress, string id, Action<bool> callback) {
            Record ($"ReportProgress {progress} {id}");
            callback (true);
        }

        public void ReportScore (double score, string id, Action<bool> callback) {
            Record ($"ReportScore {score} {id}");
            callback (true);
        }
    }
}
