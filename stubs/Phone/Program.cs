// The start of the app on this machine: starts the service stand-ins, then the phone stand-in,
// which reads typed input line by line. --data FILE serves another data file.
using System;
using Services;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int data = Array.IndexOf(args, "--data");
            string dataFile = data >= 0 && data + 1 < args.Length ? args[data + 1] : CandleService.DefaultDataFile;
            using (new LocalServices(dataFile))
            using (var phone = new Phone())
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line);
                    phone.Do(line);
                }
            }
            return 0;
        }
    }
}
