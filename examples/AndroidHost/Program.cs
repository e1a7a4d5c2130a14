using System;

namespace SurveyMobile.AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = Host.Start();
            Console.WriteLine(host.Describe());
            return 0;
        }
    }
}
