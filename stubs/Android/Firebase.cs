// Stand-in for the Firebase SDK (not to be had here): initialisation, and a crash report store that
// keeps what is reported (the last 100 log lines and exceptions) instead of sending it.
namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp? Instance { get; private set; }

        public static FirebaseApp InitializeApp(Android.Content.Context context) => Instance ??= new FirebaseApp();
    }
}

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics
    {
        const int Kept = 100;
        readonly Queue<string> logs = new();
        readonly Queue<Exception> exceptions = new();

        public static FirebaseCrashlytics Instance { get; } = new();

        public IReadOnlyList<string> Logs
        {
            get { lock (logs) return logs.ToArray(); }
        }

        public IReadOnlyList<Exception> RecordedExceptions
        {
            get { lock (exceptions) return exceptions.ToArray(); }
        }

        public void Log(string message) => Keep(logs, message);

        public void RecordException(Exception exception) => Keep(exceptions, exception);

        static void Keep<T>(Queue<T> queue, T item)
        {
            lock (queue)
            {
                queue.Enqueue(item);
                if (queue.Count > Kept)
                    queue.Dequeue();
            }
        }
    }
}
