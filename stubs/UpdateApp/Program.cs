// Stand-in for UpdateApp.exe, the maker's updater: it has no update server to ask, so it
// says so and exits 0. RadioKlone starts it as: UpdateApp.exe "RadioKlone" "286" "1.1.0" false
using System;

namespace Radio2MP3Project
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("UpdateApp (stand-in): no update server to ask for " + string.Join(" ", args) + "; nothing was updated.");
            return 0;
        }
    }
}
