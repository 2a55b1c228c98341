// The device stand-in's console: starts the app's launcher activity on the phone, prints the screen
// and runs the commands typed on standard input (help lists them) until quit or end of input.
using System;
using System.Text;

namespace DeviceStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            using (var phone = new Phone())
            {
                Screen screen;
                try
                {
                    screen = phone.Start(typeof(MobileTAv4.Droid.MainActivity));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("the app did not start: " + e);
                    return 1;
                }
                Console.WriteLine(screen.Text);
                var echo = Console.IsInputRedirected;
                while (!phone.IsClosed)
                {
                    if (!echo)
                        Console.Write("> ");
                    var line = Console.ReadLine();
                    if (line == null)
                        break;
                    if (echo)
                        Console.WriteLine("> " + line);
                    var output = phone.Execute(line);
                    if (output == null)
                        break;
                    Console.WriteLine(output);
                }
            }
            return 0;
        }
    }
}
