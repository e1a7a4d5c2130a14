using System;

namespace SurveyMobile.AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The app reaches the local replacement service (its default address) unless told otherwise.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SURVEYMOBILE_SERVICE_URL")))
            {
                Environment.SetEnvironmentVariable("SURVEYMOBILE_SERVICE_URL", "http://127.0.0.1:5099/");
            }
            var host = Host.Start();
            Console.WriteLine(host.Describe());
            return 0;
        }
    }
}
