using System;

namespace PhoneHost
{
    /// <summary>
    /// Starts the app on the stand-in phone, then takes one action a line from standard input and
    /// prints what the phone shows after it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone();
            Console.WriteLine(phone.Start());
            string line;
            while (phone.Running && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                    Console.WriteLine(phone.Do(line));
            }
            Console.WriteLine("(the app has closed)");
        }
    }
}
