using System.Windows;

namespace Radio2MP3Project
{
    public partial class App : Application
    {
    }
}
